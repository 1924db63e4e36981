// Stand-in for FluentTc's LocalTc: reads the build properties file that TEAMCITY_BUILD_PROPERTIES_FILE names (read on first use; none when it is not set).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FluentTc
{
    public class LocalTc : ILocalTc
    {
        public const string BuildPropertiesFileVariable = "TEAMCITY_BUILD_PROPERTIES_FILE";

        private readonly Lazy<IDictionary<string, string>> m_Properties;

        public LocalTc()
        {
            m_Properties = new Lazy<IDictionary<string, string>>(ReadBuildProperties);
        }

        public long TeamcityBuildId
        {
            get
            {
                var buildId = GetProperty("teamcity.build.id");
                if (buildId == null)
                {
                    throw new InvalidOperationException("teamcity.build.id is missing from the TeamCity build properties file");
                }

                return long.Parse(buildId, CultureInfo.InvariantCulture);
            }
        }

        public string TeamcityBuildTypeId => GetProperty("teamcity.buildType.id");

        public string AgentName => GetProperty("agent.name");

        public bool IsPersonal => string.Equals(GetProperty("build.is.personal"), "true", StringComparison.OrdinalIgnoreCase);

        private string GetProperty(string name)
        {
            string value;
            return m_Properties.Value.TryGetValue(name, out value) ? value : null;
        }

        private static IDictionary<string, string> ReadBuildProperties()
        {
            var path = Environment.GetEnvironmentVariable(BuildPropertiesFileVariable);
            // Outside a TeamCity build there are no build properties (TeamcityBuildTypeId is then null).
            return string.IsNullOrEmpty(path) ? new Dictionary<string, string>() : PropertiesFileParser.Parse(path);
        }
    }
}
