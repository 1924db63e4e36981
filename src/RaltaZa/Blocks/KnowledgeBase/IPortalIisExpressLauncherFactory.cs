/*
 * CreateLauncher returns the IPortalIisExpressLauncher that CreateHtmlSite takes, built for one
 * site root path.
 */
using RaltaZa.Helpers;

namespace RaltaZa.Blocks.KnowledgeBase
{
	public interface IPortalIisExpressLauncherFactory
	{
		IPortalIisExpressLauncher CreateLauncher(string kbSiteRootPath);
	}
}
