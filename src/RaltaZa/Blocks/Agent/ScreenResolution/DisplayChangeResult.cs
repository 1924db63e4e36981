/*
 * Result codes from -6 to 1: Successful is 0, every failure is negative and Restart is 1.
 */
namespace RaltaZa.Blocks.Agent.ScreenResolution
{
	internal enum DisplayChangeResult
	{
		BadDualView = -6,
		BadParam = -5,
		BadFlags = -4,
		NotUpdated = -3,
		BadMode = -2,
		Failed = -1,
		Successful = 0,
		Restart = 1
	}
}
