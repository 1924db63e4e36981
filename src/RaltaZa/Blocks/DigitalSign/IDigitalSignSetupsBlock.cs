/*
 * Sign takes a System.Version; calls are marked for LoggingInterceptor interception.
 */
using System;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.DigitalSign
{
    [Intercept("LoggingInterceptor")]
    public interface IDigitalSignSetupsBlock
    {
        void Sign(Version version);
    }
}
