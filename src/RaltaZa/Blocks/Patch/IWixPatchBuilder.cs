/*
 * Build takes setup info, old and new WiX product info, a patch wxs file, a version and a
 * verbosity flag, and returns a string.
 */
using RaltaZa.Blocks.Setups;

namespace RaltaZa.Blocks.Patch
{
    public interface IWixPatchBuilder
    {
        string Build(SetupProductInfo setupProductInfo, WixProductInfo oldWixProductInfo, WixProductInfo newWixProductInfo,
            string patchWxsFile, System.Version patchVersion, bool verboseWix);
    }
}
