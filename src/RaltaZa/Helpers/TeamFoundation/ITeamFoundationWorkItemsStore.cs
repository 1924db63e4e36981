/*
 * Wraps a work item store: exports and imports global lists as XML and creates work items.
 */
using System.Xml;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.TeamFoundation
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITeamFoundationWorkItemsStore
    {
        XmlDocument ExportGlobalLists();
        void ImportGlobalLists(XmlElement listsElement);

        /// <summary>
        /// Returns an int; priority, tags and attachments default to null, and every other field
        /// must be supplied.
        /// </summary>
        int CreateWorkItem(string projectName, string typeName, string title, string description, string assignedUser
                           , string workItemTypeName, string workItemStability, string workItemVersion,
                           string iterationPath, string areaPath, string priority = null, string[] tags = null,
                           string[] attachments = null);
    }
}
