// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: Item (a server file or folder at some version).
using System;
using System.IO;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class Item
    {
        private readonly string m_ServerItem;
        private readonly ItemType m_ItemType;
        private readonly string m_ContentPath;

        internal Item(string serverItem, ItemType itemType, string contentPath)
        {
            m_ServerItem = serverItem;
            m_ItemType = itemType;
            m_ContentPath = contentPath;
        }

        public string ServerItem
        {
            get { return m_ServerItem; }
        }

        public ItemType ItemType
        {
            get { return m_ItemType; }
        }

        public void DownloadFile(string localFileName)
        {
            if (m_ItemType != ItemType.File)
            {
                throw new InvalidOperationException("Cannot download a folder: " + m_ServerItem);
            }
            var directory = Path.GetDirectoryName(Path.GetFullPath(localFileName));
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.Copy(m_ContentPath, localFileName, true);
        }
    }
}
