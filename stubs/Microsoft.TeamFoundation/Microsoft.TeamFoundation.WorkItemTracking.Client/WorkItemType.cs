// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: WorkItemType. Its definition is a WORKITEMTYPE element:
// <FIELDS><FIELD name="..."><DEFAULT from="value" value="..."/><ALLOWEDVALUES><LISTITEM value="..."/><GLOBALLIST name="..."/></ALLOWEDVALUES></FIELD></FIELDS>.
// Every type also has the system fields below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    /// <summary>
    /// Exposes only Name and Project, unlike the TFS client's WorkItemType, which also offers
    /// FieldDefinitions and NewWorkItem; an internal method instead builds a work item's fields
    /// from the XML definition, the fixed system fields and the given values.
    /// </summary>
    public sealed class WorkItemType
    {
        internal static readonly string[] SystemFields =
        {
            "ID", "Rev", "Title", "Description", "State", "Work Item Type", "Team Project", "Area Path", "Iteration Path",
            "Assigned To", "Created By", "Created Date", "Changed By", "Changed Date"
        };

        private readonly Project m_Project;
        private readonly string m_Name;
        private readonly XElement m_Definition;

        internal WorkItemType(Project project, string name, XElement definition)
        {
            m_Project = project;
            m_Name = name;
            m_Definition = definition;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public Project Project
        {
            get { return m_Project; }
        }

        // The fields of a work item of this type, with the given values (or the definition's defaults).
        internal FieldCollection CreateFields(IDictionary<string, string> values)
        {
            var fields = new FieldCollection();
            var definitions = m_Definition.Descendants("FIELD").ToList();
            var names = SystemFields.Concat(definitions.Select(d => (string)d.Attribute("name"))).Concat(values.Keys)
                .Distinct(StringComparer.OrdinalIgnoreCase);
            foreach (var name in names)
            {
                var definition = definitions.FirstOrDefault(d => string.Equals((string)d.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
                var allowed = definition == null ? null : definition.Element("ALLOWEDVALUES");
                var allowedValues = allowed == null ? new string[0] : allowed.Elements("LISTITEM").Select(i => (string)i.Attribute("value"))
                    .Concat(allowed.Elements("GLOBALLIST").SelectMany(g => m_Project.Store.GlobalListItems((string)g.Attribute("name"))));
                var defaultValue = definition == null ? null : definition.Elements("DEFAULT").Select(d => (string)d.Attribute("value")).FirstOrDefault();
                string value;
                fields.Add(new Field(name, values.TryGetValue(name, out value) ? value : defaultValue, new AllowedValuesCollection(allowedValues), allowed != null));
            }
            return fields;
        }
    }
}
