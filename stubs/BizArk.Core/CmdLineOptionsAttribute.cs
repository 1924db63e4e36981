// Stand-in for BizArk.Core's CmdLineOptionsAttribute: how the arguments of a CmdLineObject are written.
using System;

namespace BizArk.Core.CmdLine
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class CmdLineOptionsAttribute : Attribute
    {
        public CmdLineOptionsAttribute()
        {
            ArgumentPrefix = "/";
            AssignmentDelimiter = '=';
        }

        public string ArgumentPrefix { get; set; }
        public char AssignmentDelimiter { get; set; }
        public string WaitArgName { get; set; }
    }
}
