/*
 * Builds a user repository backed by a fresh project-collection connection. It asks that
 * connection for its identity service and wraps it.
 */
using System;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationUserRepositoryFactory : ITeamFoundationUserRepositoryFactory
    {
        /// <summary>
        /// Each call opens a new collection object; none is cached between calls.
        /// </summary>
        public ITeamFoundationUserRepository GetTeamFoundationUserRepository()
        {
            var tfs = new TfsTeamProjectCollection(new Uri("http://tfs.example:8080/tfs"));
            var identityManagementService = (IIdentityManagementService)tfs.GetService(typeof(IIdentityManagementService));

            return new TeamFoundationUserRepository(identityManagementService);
        }
    }
}
