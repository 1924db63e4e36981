/*
 * Reads a unit test catalog XML file, checked against a schema embedded in this assembly, and
 * turns each listed test into an assembly info that holds the assembly and an optional
 * configuration catalog path.
 */
using RaltaZa.Helpers;
using RaltaZa.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace RaltaZa.Blocks.Tests
{
    public class TestsCatalogReader : ITestsCatalogReader
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IXmlFileLoader m_XmlFileLoader;

        public TestsCatalogReader(IRaltaZaLogger logger, IXmlFileLoader xmlFileLoader)
        {
            m_Logger = logger;
            m_XmlFileLoader = xmlFileLoader;
        }

        public ITestAssemblyInfo[] Read(string catalogFile)
        {
            List<ITestAssemblyInfo> result = new List<ITestAssemblyInfo>();

            UnitTestsCatalog catalog = LoadUnitTestCatalog(catalogFile);

            foreach (var test in catalog.UnitTests)
            {
                string configCatalog = null;
                // A relative configuration catalog is resolved against the catalog file's folder,
                // so ci/tests.xml with cfg.xml gives ci/cfg.xml; an empty value leaves the path
                // null.
                if (!String.IsNullOrEmpty(test.ConfigurationCatalog))
                {
                    // GetDirectoryName can return null, as for a root path; the empty fallback
                    // keeps Combine from throwing.
                    configCatalog = Path.Combine(Path.GetDirectoryName(catalogFile) ?? String.Empty,
                                                    test.ConfigurationCatalog);
                }
                var testAssemblyInfo = new TestAssemblyInfo(test.Assembly, configCatalog);
                result.Add(testAssemblyInfo);                         
            }

            return result.ToArray();
        }

        private UnitTestsCatalog LoadUnitTestCatalog(string catalogFile)
        {
            m_Logger.Info("Loading UnitTestsCatalogFile: " + catalogFile);
            return m_XmlFileLoader.LoadFromFile<UnitTestsCatalog>(
                Assembly.GetExecutingAssembly().GetManifestResourceStream("RaltaZa.Blocks.Tests.UnitTestsCatalog.xsd"),
                "http://schemas.valralor.com/UnitTestsCatalog.xsd",
                catalogFile);
        }

    }
}
