// Stand-in for FluentTc's Change: a VCS change of a build.
using System;

namespace FluentTc.Domain
{
    public class Change
    {
        public long Id { get; set; }

        public string Version { get; set; }

        public string Username { get; set; }

        public DateTime Date { get; set; }
    }
}
