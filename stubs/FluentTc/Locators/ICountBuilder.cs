// Stand-in for FluentTc's ICountBuilder (and its builder): how many builds to fetch.
namespace FluentTc.Locators
{
    public interface ICountBuilder
    {
        ICountBuilder Count(int count);
    }

    internal class CountBuilder : ICountBuilder
    {
        private int? m_Count;

        public ICountBuilder Count(int count)
        {
            m_Count = count;
            return this;
        }

        public string GetLocator()
        {
            return m_Count.HasValue ? "count:" + m_Count.Value : string.Empty;
        }
    }
}
