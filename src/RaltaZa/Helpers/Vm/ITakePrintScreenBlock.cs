/*
 * Takes a screenshot of a connected VM and saves it to a path.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.Vm
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITakePrintScreenBlock
    {
        void TakePrintScreen(IConnectedVm connectedVm, string pathToSavePrintScreen);
    }
}
