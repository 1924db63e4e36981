/*
 * Holds the build stamp fields that TimeStampFileBlock serializes. Each public read-write property
 * is written as its own XML element. PrintValues passes the instance to PrintHelper to produce a
 * text dump.
 */
using System.Xml.Serialization;
using RaltaZa.Helpers;

namespace RaltaZa.Blocks.Versions
{
    public class TimeStampInfo : IHaveBuildProperties
    {
        [XmlElement]
        public string Version { get; set; }

        [XmlElement]
        public string PatchVersion { get; set; }

        [XmlElement]
        public string SourceControlRoot { get; set; }

        [XmlElement]
        public string SolutionRoot { get; set; }

        [XmlElement]
        public int Changeset { get; set; }

        [XmlElement]
        public System.DateTime DateTime { get; set; }

        public string PrintValues()
        {
            return PrintHelper.PrintValues(this);
        }
    }
}
