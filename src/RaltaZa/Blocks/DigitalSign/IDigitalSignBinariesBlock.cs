/*
 * Parameterless Sign contract, marked for LoggingInterceptor interception.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.DigitalSign
{
    [Intercept("LoggingInterceptor")]
    public interface IDigitalSignBinariesBlock
    {
        void Sign();
    }
}
