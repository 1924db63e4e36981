/*
 * Build takes the release and patch versions, brands, the old and new suite roots, a patch output
 * root and a verboseWix flag; calls are intercepted.
 */
using System;
using Autofac.Extras.DynamicProxy2;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Blocks.Patch
{
    [Intercept("LoggingInterceptor")]
    public interface IBuildPatchBlock
    {
        void Build(Version version, Version patchVersion,
            BrandName[] brands, string oldSuiteRoot, string newSuiteRoot, string patchOutputRoot, bool verboseWix);
    }
}
