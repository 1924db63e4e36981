/*
 * Immutable result of NeedPatchBlock.Prepare: whether to build a patch and the version string to
 * use. PrintValues hands formatting to PrintHelper.
 */
using RaltaZa.Helpers;

namespace RaltaZa.Blocks.Versions
{
    public class NeedPatchOutput : IHaveBuildProperties
    {
        public NeedPatchOutput(bool buildPatch, string versionToPatch)
        {
            BuildPatch = buildPatch;
            VersionToPatch = versionToPatch;
        }

        public bool BuildPatch { get; private set; }

        public string VersionToPatch { get; private set; }

        public string PrintValues()
        {
            return PrintHelper.PrintValues(this);
        }
    }
}
