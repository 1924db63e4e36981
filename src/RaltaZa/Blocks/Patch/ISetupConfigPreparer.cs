/*
 * PrepareSetupConfig returns an ISetupConfig for one brand from a patch version and a branded
 * output root.
 */
using System;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.Setup.Config;

namespace RaltaZa.Blocks.Patch
{
    public interface ISetupConfigPreparer
    {
        ISetupConfig PrepareSetupConfig(Version patchVersion, string brandedPatchOutputRoot, BrandName brandName);
    }
}
