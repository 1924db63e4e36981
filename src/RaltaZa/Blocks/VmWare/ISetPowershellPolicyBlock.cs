/*
 * Sets the PowerShell policy to a mode given as a string.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.VmWare
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ISetPowershellPolicyBlock
    {
        void SetPolicyPowershell(string mode);
    }
}
