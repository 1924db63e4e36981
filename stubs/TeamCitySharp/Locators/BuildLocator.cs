// Stand-in for TeamCitySharp's BuildLocator: a TeamCity build locator made of the dimensions given (buildType, pinned, count).
using System.Collections.Generic;

namespace TeamCitySharp.Locators
{
    public class BuildLocator
    {
        private readonly string m_Locator;

        private BuildLocator(string locator)
        {
            m_Locator = locator;
        }

        /// <summary>
        /// Only buildType, pinned and count are supported; TeamCitySharp's WithDimensions also
        /// takes dimensions such as user, status, tags and branch.
        /// </summary>
        public static BuildLocator WithDimensions(BuildTypeLocator buildType = null, bool? pinned = null, int? maxResults = null)
        {
            var dimensions = new List<string>();
            if (buildType != null)
            {
                dimensions.Add("buildType:(" + buildType + ")");
            }

            if (pinned.HasValue)
            {
                dimensions.Add("pinned:" + pinned.Value.ToString().ToLowerInvariant());
            }

            if (maxResults.HasValue)
            {
                dimensions.Add("count:" + maxResults.Value);
            }

            return new BuildLocator(string.Join(",", dimensions));
        }

        public override string ToString()
        {
            return m_Locator;
        }
    }
}
