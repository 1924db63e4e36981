// Stand-in for FluentTc's IMoreOptionsHavingBuilder (and its builder): further options of a queued build (the change to run on, as a TeamCity change locator).
using System.Collections.Generic;
using TeamCitySharp.Connection;

namespace FluentTc.Locators
{
    public interface IMoreOptionsHavingBuilder
    {
        IMoreOptionsHavingBuilder OnChange(string version);
    }

    internal class MoreOptionsHavingBuilder : IMoreOptionsHavingBuilder
    {
        private readonly List<object> m_Changes = new List<object>();

        public IMoreOptionsHavingBuilder OnChange(string version)
        {
            m_Changes.Add(new { locator = TeamCityCaller.Dimension("version", version) });
            return this;
        }

        public object GetLastChanges()
        {
            return m_Changes.Count == 0 ? null : new { change = m_Changes };
        }
    }
}
