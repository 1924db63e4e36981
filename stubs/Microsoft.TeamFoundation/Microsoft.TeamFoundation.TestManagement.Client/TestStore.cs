// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: no public counterpart; the test management state of one team project, the file tcm/<project>.xml:
// <TestManagement><TestPlan PlanId PlanName BuildUri RootSuiteId/><TestSuite SuiteId PlanId ParentId Title Configurations><Entry SuiteId|TestCaseId/></TestSuite>
// <TestConfiguration ConfigurationId Name Description/><TestPoint PointId PlanId SuiteId TestCaseId ConfigurationId/>
// <TestRun RunId PlanId Title><TestResult TestPointId TestCaseId State Outcome Duration ErrorMessage RunBy LastUpdated/></TestRun></TestManagement>
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Common;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class TestStore
    {
        private readonly Project m_Project;
        private readonly string m_File;
        private readonly XDocument m_Document;

        internal TestStore(Project project)
        {
            m_Project = project;
            m_File = TfsStandInRoot.Combine("tcm", project.Name + ".xml");
            m_Document = File.Exists(m_File) ? XDocument.Load(m_File) : new XDocument(new XElement("TestManagement"));
        }

        internal Project Project
        {
            get { return m_Project; }
        }

        internal IEnumerable<XElement> Elements(string name)
        {
            return m_Document.Root.Elements(name);
        }

        internal XElement Find(string name, string idAttribute, object id)
        {
            return Elements(name).FirstOrDefault(e => (string)e.Attribute(idAttribute) == Convert.ToString(id));
        }

        // Gives a new element the next id of its kind and adds it to the state.
        internal void Attach(XElement element, string idAttribute)
        {
            var id = Elements(element.Name.LocalName).Select(e => (int)e.Attribute(idAttribute)).DefaultIfEmpty(0).Max() + 1;
            element.SetAttributeValue(idAttribute, id);
            m_Document.Root.Add(element);
        }

        internal void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_File));
            m_Document.Save(m_File);
        }

        // The elements of one kind that match a test management query (its fields are the element's attributes).
        internal List<XElement> Query(string query, string source, IEnumerable<XElement> elements)
        {
            return WiqlQuery.Run(query, (IDictionary)null, source, elements, (element, name) =>
            {
                var attribute = element.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
                return attribute == null ? null : attribute.Value;
            });
        }

        // The test points of a suite's test case: one for each configuration of the suite (configuration 0 when it has none).
        internal void UpdatePoints(XElement suite, int testCaseId)
        {
            var configurations = ((string)suite.Attribute("Configurations") ?? "0").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            var points = Elements("TestPoint").Where(p => (int)p.Attribute("SuiteId") == (int)suite.Attribute("SuiteId") && (int)p.Attribute("TestCaseId") == testCaseId).ToList();
            points.Where(p => !configurations.Contains((int)p.Attribute("ConfigurationId"))).Remove();
            foreach (var configuration in configurations.Where(c => points.All(p => (int)p.Attribute("ConfigurationId") != c)))
            {
                Attach(new XElement("TestPoint", new XAttribute("PlanId", (int)suite.Attribute("PlanId")), new XAttribute("SuiteId", (int)suite.Attribute("SuiteId")),
                    new XAttribute("TestCaseId", testCaseId), new XAttribute("ConfigurationId", configuration)), "PointId");
            }
        }
    }
}
