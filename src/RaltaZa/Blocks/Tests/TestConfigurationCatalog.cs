namespace RaltaZa.Blocks.Tests
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.valralor.com/TestConfigurationCatalog.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.valralor.com/TestConfigurationCatalog.xsd", IsNullable=false)]
    public partial class TestConfigurationCatalog
    {

        private TestConfigurationCatalogConfiguration[] configurationsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Configuration", IsNullable=false)]
        public TestConfigurationCatalogConfiguration[] Configurations
        {
            get
            {
                return this.configurationsField;
            }
            set
            {
                this.configurationsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.valralor.com/TestConfigurationCatalog.xsd")]
    public partial class TestConfigurationCatalogConfiguration
    {

        private string nameField;

        private string filenameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Filename
        {
            get
            {
                return this.filenameField;
            }
            set
            {
                this.filenameField = value;
            }
        }
    }


}
