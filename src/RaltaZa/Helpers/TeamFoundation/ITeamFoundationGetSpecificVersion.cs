/*
 * Gets a root directory at a changeset given as a string, optionally forcing the get.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.TeamFoundation
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITeamFoundationGetSpecificVersion
    {
        void GetSpecificVersion(string rootDirectory, string changeset, bool forceGet);
    }
}
