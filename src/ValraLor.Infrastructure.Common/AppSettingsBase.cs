using System;
using System.Reflection;

namespace ValraLor.Infrastructure.Common
{
    /// <summary>
    /// Base of a class that exposes application settings as public fields of <see cref="AppSetting"/> types.
    /// </summary>
    public abstract class AppSettingsBase
    {
        protected AppSettingsBase(IAppSettingReader reader)
        {
            Reader = reader;
        }

        protected IAppSettingReader Reader { get; private set; }

        /// <summary>
        /// True when the field holds an application setting. Types are matched by name, so settings
        /// classes compiled against another copy of this library are recognised too.
        /// </summary>
        public static bool IsAppSettingField(FieldInfo field)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }

            for (var type = field.FieldType; type != null; type = type.BaseType)
            {
                if (type == typeof(AppSetting) || type.Name == typeof(AppSetting).Name)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
