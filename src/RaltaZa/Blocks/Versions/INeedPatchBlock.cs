/*
 * Prepares patch data for a version from a source suite path and a set of brands, and returns it
 * as a NeedPatchOutput, given whether a patch may be created.
 */
using System;
using Autofac.Extras.DynamicProxy2;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Blocks.Versions
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface INeedPatchBlock
    {
        NeedPatchOutput Prepare(Version version, bool canCreatePatch, string sourceSuitePath,
                                              BrandName[] brands);
    }
}
