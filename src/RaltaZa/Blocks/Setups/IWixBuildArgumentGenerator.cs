/*
 * Returns a string dictionary of arguments for one WiX project, built from setup info, a version,
 * a product code, a patch flag, a files wxs path and an icon path.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Setups
{
    public interface IWixBuildArgumentGenerator
    {
        IDictionary<string, string> CreateArgumentsForBuildingWixProject(SetupProductInfo setupProductInfo,
            System.Version version, string productCode,
            bool buildPatch, string pathToFilesWxs, string addRemoveIconPath);
    }
}
