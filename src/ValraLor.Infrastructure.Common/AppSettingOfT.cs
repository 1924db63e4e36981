using System;
using System.Globalization;

namespace ValraLor.Infrastructure.Common
{
    /// <summary>
    /// A setting of a simple type (string, number, boolean, enum), converted from its configured text.
    /// </summary>
    public class AppSetting<T> : AppSetting
    {
        public AppSetting(IAppSettingReader reader, string key, T defaultValue, string description,
                          AppSettingVisibility visibility = AppSettingVisibility.Visible)
            : base(reader, key, description, visibility)
        {
            DefaultValue = defaultValue;
        }

        public T DefaultValue { get; private set; }

        /// <summary>
        /// The configured value, or <see cref="DefaultValue"/> when the key is not set.
        /// </summary>
        public T Value
        {
            get
            {
                var raw = ReadRawValue();
                if (raw == null)
                    return DefaultValue;

                if (typeof(T).IsEnum)
                    return (T)Enum.Parse(typeof(T), raw, true);

                return (T)Convert.ChangeType(raw, typeof(T), CultureInfo.InvariantCulture);
            }
        }
    }
}
