/*
 * CreateHtmlSite takes a launcher, a solution root, a brand name and a temp folder, and returns a
 * string.
 */
using RaltaZa.Helpers;

namespace RaltaZa.Blocks.KnowledgeBase
{
	public interface IHtmlSiteCreator
	{
		string CreateHtmlSite(IPortalIisExpressLauncher launcher, string solutionRoot, string brandName, string tempFolder);
	}
}
