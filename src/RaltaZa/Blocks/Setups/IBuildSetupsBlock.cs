/*
 * BuildSetups takes release and patch versions, a buildPatch flag, a source suite path, a WiX base
 * project, an add/remove icon path and product infos; calls are intercepted.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Blocks.Setups
{
    [Intercept("LoggingInterceptor")]
    public interface IBuildSetupsBlock
    {
        void BuildSetups(System.Version version, System.Version patchVersion, bool buildPatch, string sourceSuitePath,
            string wixBaseProject, string addRemoveIconPath, IEnumerable<SetupProductInfo> setupProductInfos);
    }
}
