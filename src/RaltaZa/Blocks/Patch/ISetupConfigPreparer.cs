using System;
using QualiSystems.Infrastructure.Common.ConfigWizard;
using QualiSystems.Infrastructure.Common.Setup.Config;

namespace RaltaZa.Blocks.Patch
{
    public interface ISetupConfigPreparer
    {
        ISetupConfig PrepareSetupConfig(Version patchVersion, string brandedPatchOutputRoot, BrandName brandName);
    }
}
