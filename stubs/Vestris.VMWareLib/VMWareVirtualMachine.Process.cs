// Stand-in for Vestris.VMWareLib's VMWareVirtualMachine.Process: a guest program that ran, with its exit code.
namespace Vestris.VMWareLib
{
    public partial class VMWareVirtualMachine
    {
        public class Process
        {
            internal Process(long exitCode)
            {
                ExitCode = exitCode;
            }

            public long ExitCode { get; private set; }
        }
    }
}
