/*
 * CopyFilesEngine matches Flavor lists and fills {Flavor} by these names.
 */
namespace ValraLor.Infrastructure.Common.CopyFiles
{
    public enum BuildFlavor
    {
        Debug,
        Release
    }
}
