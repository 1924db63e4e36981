/*
 * CopyFiles takes an XML path, source and target paths, and an optional flavor, platform and
 * brand, and returns a string array; the brand defaults to BrandName.None.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Blocks.Setups
{
	public interface ICopyFiles2Wrapper
	{
		string[] CopyFiles(string copyFilesXmlPath, string sourcePath, string targetPath, BuildFlavor? buildFlavor = null, string platform = null, BrandName brandName = BrandName.None);
	}
}
