// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: ItemSpec.
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class ItemSpec
    {
        private readonly string m_Item;
        private readonly RecursionType m_RecursionType;

        public ItemSpec(string item, RecursionType recursionType)
        {
            m_Item = item;
            m_RecursionType = recursionType;
        }

        public string Item
        {
            get { return m_Item; }
        }

        public RecursionType RecursionType
        {
            get { return m_RecursionType; }
        }
    }
}
