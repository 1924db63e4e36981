// Stand-in for TeamCitySharp's Change: a VCS change TeamCity knows of.
using System;

namespace TeamCitySharp.DomainEntities
{
    public class Change
    {
        public string Id { get; set; }

        public string Version { get; set; }

        public string Username { get; set; }

        public string Comment { get; set; }

        public DateTime Date { get; set; }

        public User User { get; set; }
    }
}
