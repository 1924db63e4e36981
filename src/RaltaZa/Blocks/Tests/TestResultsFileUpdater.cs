/*
 * Rewrites a .trx results file in place: every UnitTest and TestMethod element gets the
 * configuration name appended to its name attribute in parentheses. The document is read through
 * the injected file system and saved back to the same path.
 */
using System.IO.Abstractions;
using System.Xml;
using RaltaZa.IoC;

namespace RaltaZa.Blocks.Tests
{
    [DoNotRegisterInContainer]
    public class TestResultsFileUpdater : ITestResultsFileUpdater
    {
        private readonly IFileSystem m_FileSystem;

        public TestResultsFileUpdater(IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
        }


        public void UpdateTestResultsFile(string trxFile, string configName)
        {
            var doc = LoadXmlDocument(trxFile);
            var unitTestEntries = doc.GetElementsByTagName("UnitTest");
            // Example: name "Add" with configName "x64" becomes "Add (x64)". Running the method
            // twice on the same file appends the suffix twice. Each matched element must carry a
            // name attribute, or the Value access throws.
            foreach (var unitTest in unitTestEntries)
            {
                var unitTestElement = (XmlElement) unitTest;
                var testName = unitTestElement.Attributes["name"].Value;
                unitTestElement.SetAttribute("name", testName + " (" + configName + ")");
            }

            var testDefinition = doc.GetElementsByTagName("TestMethod");
            foreach (var definition in testDefinition)
            {
                var definitionElement = (XmlElement) definition;
                var testName = definitionElement.Attributes["name"].Value;
                definitionElement.SetAttribute("name", testName + " (" + configName + ")");
            }
            doc.Save(trxFile);
        }

        private XmlDocument LoadXmlDocument(string trxFile)
        {
            // Setting XmlResolver to null stops the parser from resolving external entities or DTD
            // references while loading.
            var doc = new XmlDocument { XmlResolver = null };
            // The read stream is disposed before Save writes back to the same path.
            using (var reader = m_FileSystem.File.OpenRead(trxFile))
            {
                doc.Load(reader);
            }
            return doc;
        }
    }
}
