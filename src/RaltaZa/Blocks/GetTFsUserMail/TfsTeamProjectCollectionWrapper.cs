/*
 * Hands out TFS services from a team project collection whose fixed address is set once in the
 * constructor.
 */
using System;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Common;

namespace RaltaZa.Blocks.GetTFsUserMail
{
    class TfsTeamProjectCollectionWrapper : ITfsTeamProjectCollectionWrapper
    {
        private readonly Uri _address;
        public TfsTeamProjectCollectionWrapper()
        {
            _address = new Uri(@"http://tfs.example:8080/tfs/Torlato-Collection");
        }

        public T GetService<T>()
        {
            // A new collection object is built on every call, so no collection instance is reused
            // between calls.
            var team = new TfsTeamProjectCollection(_address);
            return team.GetService<T>();
        }
    }
}
