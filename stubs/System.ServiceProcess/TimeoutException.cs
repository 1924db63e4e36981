// Stand-in for System.ServiceProcess.TimeoutException: ServiceController.WaitForStatus's timeout passed.
namespace System.ServiceProcess
{
    [Serializable]
    public class TimeoutException : SystemException
    {
        public TimeoutException(string message)
            : base(message)
        {
        }
    }
}
