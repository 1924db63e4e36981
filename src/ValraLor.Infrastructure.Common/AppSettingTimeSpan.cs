using System;
using System.Globalization;

namespace ValraLor.Infrastructure.Common
{
    /// <summary>
    /// A time span setting. The configured value is a number of seconds (invariant culture, e.g. "90" or "0.5").
    /// </summary>
    public class AppSettingTimeSpan : AppSetting
    {
        public AppSettingTimeSpan(IAppSettingReader reader, string key, TimeSpan defaultValue, string description,
                                  AppSettingVisibility visibility = AppSettingVisibility.Visible)
            : base(reader, key, description, visibility)
        {
            DefaultValue = defaultValue;
        }

        public TimeSpan DefaultValue { get; private set; }

        /// <summary>
        /// The configured value, or <see cref="DefaultValue"/> when the key is not set.
        /// </summary>
        public TimeSpan Value
        {
            get
            {
                var raw = ReadRawValue();
                if (string.IsNullOrWhiteSpace(raw))
                {
                    return DefaultValue;
                }

                double seconds;
                if (!double.TryParse(raw.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    throw new FormatException(string.Format("Setting '{0}' must be a number of seconds, found '{1}'.", Key, raw));
                }

                return TimeSpan.FromSeconds(seconds);
            }
        }

        /// <summary>
        /// The default value as it is written in the configuration file: a number of seconds.
        /// </summary>
        public double GetDefaultValueNumber()
        {
            return DefaultValue.TotalSeconds;
        }
    }
}
