/*
 * Adds a suite version to the ValralorVersions global list in Team Foundation work item tracking.
 * The version is first normalised to four parts and prefixed. The whole global-list XML is then
 * exported, a LISTITEM is appended to the named list and the full document is imported back. A
 * duplicate reported by the server becomes an unsuccessful result instead of an exception.
 */
using System;
using System.Xml;
using Microsoft.TeamFoundation.WorkItemTracking.Client.Provision;
using RaltaZa.Logging;


namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationVersionUpdater : ITeamFoundationVersionUpdater
    {
        private const string ValraLorVersionsString = "ValralorVersions";
        
        
        private readonly IRaltaZaLogger m_Logger;
        private readonly ITeamFoundationWorkItemsStoreFactory m_TeamFoundationWorkItemsStoreFactory;

        public TeamFoundationVersionUpdater(IRaltaZaLogger logger, ITeamFoundationWorkItemsStoreFactory teamFoundationWorkItemsStoreFactory)
        {
            m_Logger = logger;
            m_TeamFoundationWorkItemsStoreFactory = teamFoundationWorkItemsStoreFactory;
        }

        public UpdateGlobalListResult UpdateVersionsGlobalList(string suiteVersionToAdd, string versionPrefix = null)
        {
            if (versionPrefix == null)
                versionPrefix = string.Empty;

            var finalVersion = FormatFinalVersion(suiteVersionToAdd, versionPrefix);
            
            try
            {
                ITeamFoundationWorkItemsStore store = m_TeamFoundationWorkItemsStoreFactory.GetWorkItemStoreWrapper();
                
                var storeGlobalLists = store.ExportGlobalLists();

                // A missing list throws a plain Exception, which the catch below does not handle,
                // so it reaches the caller.
                var globalListNode = storeGlobalLists.SelectSingleNode(string.Format("//GLOBALLIST[@name='{0}']", ValraLorVersionsString));

                if (globalListNode == null)
                    throw new Exception(string.Format("No global list named: {0}", ValraLorVersionsString));

                XmlElement listElement = storeGlobalLists.CreateElement("LISTITEM");
                XmlAttribute attribute = storeGlobalLists.CreateAttribute("value");
                attribute.Value = finalVersion;
                listElement.Attributes.Append(attribute);

                globalListNode.AppendChild(listElement);

                store.ImportGlobalLists(storeGlobalLists.DocumentElement);
                
                return new UpdateGlobalListResult(true, finalVersion, listElement);
            }
            catch (ProvisionValidationException ex)
            {
                // Only the duplicate-value message is treated as harmless. The bare throw rethrows
                // every other validation error with its original stack trace.
                if (ex.Message.Contains("Remove the duplicate and try again"))
                {
                    m_Logger.Info("Warn in UpdateVersionsGlobalList:{0}{1}", Environment.NewLine, ex.Message);

                    // No version was added since it already exists. 
                    return new UpdateGlobalListResult(false, finalVersion, null);
                }
                throw;
            }
        }

        private static string FormatFinalVersion(string suiteVersionToAdd, string versionPrefix)
        {
            var version = Version.Parse(suiteVersionToAdd);
            var revision = Math.Max(version.Revision, 0).ToString("0000");
            var patchVersion = string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, revision);
            return versionPrefix + patchVersion;
        }
    }
}
