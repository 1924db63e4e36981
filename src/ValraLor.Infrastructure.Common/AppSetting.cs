using System.Configuration;

namespace ValraLor.Infrastructure.Common
{
    /// <summary>
    /// One application setting: its key in appSettings, a description and its visibility.
    /// The value is read through the <see cref="IAppSettingReader"/> given, or from the
    /// appSettings of the running program's configuration file when no reader is given.
    /// The reader is only used when a value is read, so a setting may be built with a null reader.
    /// </summary>
    public abstract class AppSetting
    {
        private readonly IAppSettingReader m_Reader;

        protected AppSetting(IAppSettingReader reader, string key, string description, AppSettingVisibility visibility)
        {
            m_Reader = reader;
            Key = key;
            Description = description;
            Visibility = visibility;
        }

        public string Key { get; private set; }

        public string Description { get; private set; }

        public AppSettingVisibility Visibility { get; private set; }

        /// <summary>
        /// The raw configured value, or null when the key is not set.
        /// </summary>
        protected string ReadRawValue()
        {
            if (m_Reader != null)
            {
                return m_Reader.ReadValue(Key);
            }

            return ConfigurationManager.AppSettings[Key];
        }
    }
}
