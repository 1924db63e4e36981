// Stand-in for FluentTc's IBuildAdditionalIncludeBuilder (and its builder): build fields to fetch beyond the default ones.
using System.Collections.Generic;

namespace FluentTc.Locators
{
    public interface IBuildAdditionalIncludeBuilder
    {
        IBuildAdditionalIncludeBuilder IncludeStartDate();
    }

    internal class BuildAdditionalIncludeBuilder : IBuildAdditionalIncludeBuilder
    {
        private const string DefaultFields = "id,number,status,state,buildTypeId,href,webUrl";

        private readonly List<string> m_Fields = new List<string>();

        public IBuildAdditionalIncludeBuilder IncludeStartDate()
        {
            m_Fields.Add("startDate");
            return this;
        }

        public string GetFields()
        {
            var fields = DefaultFields;
            foreach (var field in m_Fields)
            {
                fields += "," + field;
            }

            return "count,build(" + fields + ")";
        }
    }
}
