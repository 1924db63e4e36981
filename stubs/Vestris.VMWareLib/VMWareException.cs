// Stand-in for Vestris.VMWareLib's VMWareException: a failed VMware operation.
using System;

namespace Vestris.VMWareLib
{
    [Serializable]
    public class VMWareException : Exception
    {
        public VMWareException(string message)
            : base(message)
        {
        }
    }
}
