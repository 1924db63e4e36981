namespace ValraLor.Infrastructure.Common.Authentication
{
    /// <summary>
    /// Looks users up in one domain of the directory. User names may be given with or without "DOMAIN\".
    /// </summary>
    public interface IDirectoryServicesIntegrationService
    {
        /// <summary>The user, or null when the directory does not know the name.</summary>
        IDirectoryUser GetUserDetails(string userName);

        /// <summary>The user's manager, or null when the user or the manager is unknown.</summary>
        IDirectoryUser GetUserManager(string userName);
    }
}
