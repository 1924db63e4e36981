/*
 * Builds AppSettingDescription records from an application-settings object using reflection.
 * Create keeps the object's public fields that AppSettingsBase.IsAppSettingField accepts and reads
 * each field's value. Key, Description, Visibility and an optional DefaultValue are then read by
 * property name on that value's runtime type. The names come from lambda expressions over
 * AppSetting, passed through ObjectHelper.GetMemberName. A missing required property or method
 * throws an exception that names the type.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using ValraLor.Infrastructure.Common;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Blocks.ConfigKeysDocGenerator
{
    static class AppSettingsDescriptionCreator
    {
        public static AppSettingDescription[] Create(object appSettings, string repositoryName)
        {
            List<AppSettingDescription> descriptions = new List<AppSettingDescription>();

            // GetFields without binding flags returns public fields only, both instance and
            // static; non-public fields are never reported.
            FieldInfo[] fields = appSettings.GetType().GetFields();

            foreach (FieldInfo field in fields)
            {
                if (AppSettingsBase.IsAppSettingField(field))
                {
                    // Each accepted field must hold a non-null value, because building its
                    // description calls GetType on it.
                    object appSetting = field.GetValue(appSettings);
                    descriptions.Add(CreateAppSettingDescription(appSetting, repositoryName));
                }
            }

            return descriptions.ToArray();
        }

        private static AppSettingDescription CreateAppSettingDescription(object appSetting, string repositoryName)
        {
            // Key and Description are cast to string, so on the runtime type they must be string
            // properties or hold null; otherwise the cast throws InvalidCastException.
            return new AppSettingDescription()
            {
                RepositoryName = repositoryName,
                Key = (string)GetAppSettingPropertyValue(appSetting, x => x.Key),
                Description = (string)GetAppSettingPropertyValue(appSetting, x => x.Description),
                DefaultValue = GetDefaultValue(appSetting),
                Visibility = GetVisibility(appSetting)
            };
        }

        /// <summary>
        /// DefaultValue is optional. If the runtime type has no such property, or the property
        /// holds null, the description gets an empty string.
        /// </summary>
        private static string GetDefaultValue(object appSetting)
        {
            Type typeAppSetting = appSetting.GetType();

            PropertyInfo propertyInfo = typeAppSetting.GetProperty("DefaultValue");
            if (propertyInfo != null)
            {
                object defaultValue = propertyInfo.GetValue(appSetting);
                if (defaultValue != null)
                    return FormatDefaultValue(appSetting, defaultValue);
            }

            return string.Empty;
        }

        private static string FormatDefaultValue(object appSetting, object defaultValue)
        {
            Type typeAppSetting = appSetting.GetType();
            
            // Compares simple type names rather than types. A subclass of AppSettingTimeSpan
            // therefore has a different Name, does not match, and keeps its raw default.
            if (typeAppSetting.Name == typeof(AppSettingTimeSpan).Name)
            {
                string methodName = ObjectHelper.GetMethodInfo<AppSettingTimeSpan>(
                    ob => ob.GetDefaultValueNumber()
                    ).Name;

                MethodInfo getDefaultValueNumberInfo = typeAppSetting.GetMethod(methodName);
                if (getDefaultValueNumberInfo == null)
                    throw new Exception(string.Format("Method '{0}' was not found on type '{1}'.", methodName, typeAppSetting.FullName));

                // Called with no arguments; its return value replaces defaultValue and is the
                // value that ToString formats below.
                defaultValue = getDefaultValueNumberInfo.Invoke(appSetting, null);
            }

            return defaultValue.ToString();
        }

        private static AppSettingVisibility GetVisibility(object appSetting)
        {
            // The value's ToString text goes to Enum.Parse, so it must be a member name or number
            // of AppSettingVisibility. Other text makes Parse throw, and a null value throws on
            // ToString.
            string visibility = GetAppSettingPropertyValue(appSetting, (AppSetting x) => x.Visibility).ToString();
            return (AppSettingVisibility)Enum.Parse(typeof(AppSettingVisibility), visibility);
        }

        private static object GetAppSettingPropertyValue(object appSetting, Expression<Func<AppSetting, object>> propertyExpression)
        {
            // Only the member name is taken from the expression; it is never compiled or invoked.
            // This is why it works even though appSetting is not statically typed as AppSetting.
            string propertyName = ObjectHelper.GetMemberName(propertyExpression);

            Type typeAppSetting = appSetting.GetType();
            PropertyInfo property = typeAppSetting.GetProperty(propertyName);
            if (property == null)
                throw new Exception(string.Format("Property '{0}' was not found on type '{1}'.", propertyName, typeAppSetting.FullName));

            return property.GetValue(appSetting);
        } 
    }
}
