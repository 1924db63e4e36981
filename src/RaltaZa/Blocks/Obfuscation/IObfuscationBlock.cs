using System;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Obfuscation
{
    [Intercept("LoggingInterceptor")]
    public interface IObfuscationBlock
    {
        /// <summary>
        /// The Version is passed by the caller; calls pass through "LoggingInterceptor".
        /// </summary>
        void Obfuscate(Version version);
    }
}
