// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: ItemSet (result of VersionControlServer.GetItems).
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class ItemSet
    {
        private readonly Item[] m_Items;

        internal ItemSet(Item[] items)
        {
            m_Items = items;
        }

        public Item[] Items
        {
            get { return m_Items; }
        }
    }
}
