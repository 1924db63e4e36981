/*
 * Builds a fresh Bootstrapper on each call from the build info, runner type and overrides, and
 * returns the runner it resolves.
 */
using RaltaZa.IoC;
using RaltaZa.Runners;

namespace RaltaZa
{
	public static class RunManager
	{
		public static IRunner GetRunner(IBuildInfo buildInfo, System.Type runnerType, params object[] overrides)
		{
			var bootStrapper = new Bootstrapper(buildInfo, runnerType, overrides);
			return bootStrapper.GetRunner();
		}
	}
}
