/*
 * Wraps a Team Foundation WorkItemStore. Global lists are exported and imported by passing
 * straight through to the store. CreateWorkItem looks up a project and a work item type by name
 * and creates an item of that type. It sets standard fields, custom fields, optional priority,
 * tags and attachments, then validates the item. If validation passes, it saves the item and
 * returns the id the store assigned. If validation fails, it throws one exception whose message
 * lists each invalid field.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using MoreLinq;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationWorkItemsStore : ITeamFoundationWorkItemsStore
    {
        private readonly WorkItemStore m_WorkItemStore;

        public TeamFoundationWorkItemsStore(WorkItemStore workItemStore)
        {
            m_WorkItemStore = workItemStore;
        }

        public XmlDocument ExportGlobalLists()
        {
            return m_WorkItemStore.ExportGlobalLists();
        }

        public void ImportGlobalLists(XmlElement listsElement)
        {
            m_WorkItemStore.ImportGlobalLists(listsElement);
        }


        /// <summary>
        /// typeName selects the work item type, while workItemTypeName is only a value stored in
        /// the item's "Type" field. The optional priority, tags and attachments are skipped when
        /// they are null or empty.
        /// </summary>
        public int CreateWorkItem(string projectName,
                                  string typeName,
                                  string title,
                                  string description,
                                  string assignedUser,
                                  string workItemTypeName,
                                  string workItemStability,
                                  string workItemVersion,
                                  string iterationPath,
                                  string areaPath,
                                  string priority = null,
                                  string[] tags = null,
                                  string[] attachments = null)
        {
            var project = m_WorkItemStore.Projects[projectName];
            var type = project.WorkItemTypes[typeName];

            var userStory = new WorkItem(type)
            {
                Title = title,
                Description = description,
            };

            userStory.Fields["Iteration Path"].Value = iterationPath;
            userStory.Fields["Area Path"].Value = areaPath;
            userStory.Fields["Assigned to"].Value = assignedUser;

            userStory.Fields["Type"].Value = workItemTypeName;
            userStory.Fields["Stability"].Value = workItemStability;
            userStory.Fields["Version"].Value = workItemVersion;

            // Every created item gets the same fixed values here: "Yes" for the automatic task
            // field and "1" for effort.
            userStory.Fields["Automatic Task"].Value = "Yes";

            userStory.Fields["Effort - Microsoft Visual Studio Scrum 2_2"].Value = "1";

            if (!string.IsNullOrEmpty(priority))
            {
                userStory.Fields["Priority"].Value = priority;
            }

            if (tags != null && tags.Any())
            {
                // Tags are stored as a single comma-joined string, so {"build", "nightly"} becomes
                // "build,nightly".
                userStory.Fields["Tags (QS_Tags)"].Value = string.Join(",", tags);
            }

            if (attachments != null && attachments.Any())
            {
                // Each entry is passed to the Attachment constructor as a file path. Each one
                // becomes its own attachment on the item.
                attachments.ForEach(a => userStory.Attachments.Add(new Attachment(a)));
            }

            // Validate returns the fields that fail validation. When any are returned, Save is
            // never reached and nothing is stored.
            var validationResults = userStory.Validate();
            if (validationResults.Count != 0)
            {
                throw CreateException(validationResults);
            }

            userStory.Save();

            // The Id is read after Save, because the store assigns it when the item is saved.
            return userStory.Id;
        }

        /// <summary>
        /// Writes one line per invalid field, for example "Field Priority is InvalidListValue
        /// Allowed values: 1, 2, ". The allowed values appear only for fields limited to a list,
        /// and the trailing comma is kept.
        /// </summary>
        private static Exception CreateException(ArrayList validationResults)
        {
            var sb = new StringBuilder();

            foreach (Field field in validationResults.Cast<Field>())
            {
                sb.AppendFormat("Field {0} is {1}", field.Name, field.Status);

                if (field.IsLimitedToAllowedValues)
                {
                    sb.Append(" Allowed values: ");
                    foreach (var allowedValue in field.AllowedValues)
                    {
                        sb.AppendFormat("{0}, ", allowedValue);
                    }

                }

                sb.AppendLine();
            }

            return new Exception(sb.ToString());
        }
    }
}
