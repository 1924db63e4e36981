// Stand-in for FluentTc's IQueueHavingBuilder (and its builder): selects queued builds, as a TeamCity buildQueue locator.
using System.Collections.Generic;

namespace FluentTc.Locators
{
    public interface IQueueHavingBuilder
    {
        IQueueHavingBuilder Id(int buildId);
    }

    internal class QueueHavingBuilder : IQueueHavingBuilder
    {
        private readonly List<string> m_Dimensions = new List<string>();

        public IQueueHavingBuilder Id(int buildId)
        {
            m_Dimensions.Add("id:" + buildId);
            return this;
        }

        public string GetLocator()
        {
            return string.Join(",", m_Dimensions);
        }
    }
}
