using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace RaltaZa.Blocks.Tests 
{
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.valralor.com/UnitTestsCatalog.xsd")]
    [XmlRootAttribute(Namespace="http://schemas.valralor.com/UnitTestsCatalog.xsd", IsNullable=false)]
    public class UnitTestsCatalog 
    {
        private UnitTestsCatalogUnitTest[] unitTestsField;
        
        [XmlArrayItemAttribute("UnitTest", IsNullable=false)]
        public UnitTestsCatalogUnitTest[] UnitTests
        {
            get
            {
                return this.unitTestsField;
            }
            set
            {
                this.unitTestsField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.valralor.com/UnitTestsCatalog.xsd")]
    public class UnitTestsCatalogUnitTest 
    {
        private string assemblyField;
        private string configurationCatalogField;
        
        [XmlAttributeAttribute()]
        public string Assembly
        {
            get
            {
                return this.assemblyField;
            }
            set
            {
                this.assemblyField = value;
            }
        }
        
        [XmlAttributeAttribute()]
        public string ConfigurationCatalog
        {
            get
            {
                return this.configurationCatalogField;
            }
            set
            {
                this.configurationCatalogField = value;
            }
        }
    }
}
