/*
 * Creates the directory service for a named domain.
 */
namespace ValraLor.Infrastructure.Common.Authentication
{
    public interface IDirectoryServicesIntegrationServiceFactory
    {
        IDirectoryServicesIntegrationService CreateDirectoryServicesIntegrationService(string domain);
    }
}
