/*
 * Immutable outcome of a global-list update: whether an item was added, the formatted version
 * string, and the added LISTITEM element. The element is null when the version was already in the
 * list.
 */
using System.Xml;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class UpdateGlobalListResult
    {
        private readonly bool m_IsSuccess;
        private readonly string m_Version;
        private readonly XmlElement m_VersionElement;

        public UpdateGlobalListResult(bool isSuccess, string version, XmlElement versionElement)
        {
            m_IsSuccess = isSuccess;
            m_Version = version;
            m_VersionElement = versionElement;
        }

        public bool IsSuccess
        {
            get
            {
                return m_IsSuccess;
            }
        }

        public string Version
        {
            get
            {
                return m_Version;
            }
        }

        public XmlElement VersionElement
        {
            get
            {
                return m_VersionElement;
            }
        }
    }
}
