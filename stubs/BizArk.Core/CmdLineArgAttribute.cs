// Stand-in for BizArk.Core's CmdLineArgAttribute: marks a property as a command-line argument.
using System;

namespace BizArk.Core.CmdLine
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class CmdLineArgAttribute : Attribute
    {
        public CmdLineArgAttribute()
        {
            ShowInUsage = DefaultBoolean.Default;
        }

        public bool Required { get; set; }
        public DefaultBoolean ShowInUsage { get; set; }
        public string Usage { get; set; }
        public string Alias { get; set; }
    }
}
