/*
 * Calc returns a path string from a suite version, a source suite path and a brand;
 * CalcPreviousMsiOrMspRoot takes both Version values in place of the suite version string.
 */
using System;
using Autofac.Extras.DynamicProxy2;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Blocks.Setups
{
    [Intercept("LoggingInterceptor")]
    public interface ICalculateSourceSuitePathForPatch
    {
        string Calc(string suiteVersion, string sourceSuitePath, BrandName brandName);

        string CalcPreviousMsiOrMspRoot(Version version, Version patchVersion, string sourceSuitePath,
            BrandName brandName);
    }
}
