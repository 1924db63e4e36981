/*
 * Builds a report of configuration keys by scanning the build's binaries root inside a separate
 * application domain. Any messages and warnings from that scan are logged. The report is then
 * written to the given path, with hidden keys included when requested.
 */
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.ConfigKeysDocGenerator
{
    public class ConfigKeysDocGeneratorBlock : IConfigKeysDocGeneratorBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IRaltaZaLogger m_Logger;

        public ConfigKeysDocGeneratorBlock(IBuildInfo buildInfo, IRaltaZaLogger logger)
        {
            m_BuildInfo = buildInfo;
            m_Logger = logger;
        }

        public void Generate(string reportPath, bool includeHiddenKeys)
        {
            var configKeysDoc = new ConfigKeysReport();
            // The generator instance lives in the domain created by the loader, which is disposed
            // when the using block ends. Only the returned result is carried out, and the report
            // is written after that.
            using (var appDomainLoader = new AppDomainLoader())
            {
                var appDomainConfigKeysDocGenerator = appDomainLoader.CreateInstanceAndUnwrap<AppDomainConfigKeysDocGenerator>();
                var appSettingResult = appDomainConfigKeysDocGenerator.Generate(m_BuildInfo.BinariesRoot);
                // Empty message and warning texts are skipped, so the log gets no blank entries.
                if (!string.IsNullOrEmpty(appSettingResult.Messages))
                    m_Logger.Info(appSettingResult.Messages);
                if (!string.IsNullOrEmpty(appSettingResult.Warnings))
                    m_Logger.Warn(appSettingResult.Warnings);
                configKeysDoc.Add(appSettingResult.AppSettings);
            }

            configKeysDoc.Generate(reportPath, includeHiddenKeys);
        }
    }
}
