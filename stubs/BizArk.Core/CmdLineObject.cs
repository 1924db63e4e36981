// Stand-in for BizArk.Core's CmdLineObject: fills the [CmdLineArg] properties of a class from
// Environment.GetCommandLineArgs() ("/Name=Value" by default), checks the required ones and writes the help text.
// An array argument that was not given is an empty array.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BizArk.Core.CmdLine
{
    public abstract class CmdLineObject : ICmdLineObject
    {
        private readonly List<string> m_Errors = new List<string>();

        public bool Help { get; set; }

        public void Initialize()
        {
            Initialize(Environment.GetCommandLineArgs().Skip(1).ToArray());
        }

        public void Initialize(string[] args)
        {
            m_Errors.Clear();
            var options = GetOptions();
            var given = new HashSet<PropertyInfo>();

            foreach (var arg in args)
            {
                var text = arg.StartsWith(options.ArgumentPrefix) ? arg.Substring(options.ArgumentPrefix.Length) : arg;
                var delimiterIndex = text.IndexOf(options.AssignmentDelimiter);
                var name = delimiterIndex < 0 ? text : text.Substring(0, delimiterIndex);
                var value = delimiterIndex < 0 ? null : text.Substring(delimiterIndex + 1);

                if (name == "?" || name.Equals("help", StringComparison.OrdinalIgnoreCase))
                {
                    Help = true;
                    continue;
                }

                var property = GetArgProperties().FirstOrDefault(p => Matches(p, name));
                if (property == null)
                    continue;

                given.Add(property);
                try
                {
                    property.SetValue(this, ConvertValue(property.PropertyType, value), null);
                }
                catch (Exception ex)
                {
                    var error = ex.InnerException ?? ex;
                    m_Errors.Add(string.Format("{0} has an error: {1}", property.Name, error.Message));
                }
            }

            foreach (var property in GetArgProperties().Where(p => GetArgAttribute(p).Required && !given.Contains(p)))
                m_Errors.Add(string.Format("{0} is required.", property.Name));

            foreach (var property in GetArgProperties().Where(p => p.PropertyType.IsArray && !given.Contains(p) && p.GetValue(this, null) == null))
                property.SetValue(this, Array.CreateInstance(property.PropertyType.GetElementType(), 0), null);
        }

        public bool IsValid()
        {
            if (m_Errors.Count == 0)
                m_Errors.AddRange(Validate() ?? new string[0]);

            return m_Errors.Count == 0;
        }

        protected virtual string[] Validate()
        {
            return new string[0];
        }

        public string GetHelpText(int maxWidth)
        {
            var options = GetOptions();
            var text = new StringBuilder();

            if (m_Errors.Count > 0)
            {
                text.AppendLine("Errors:");
                foreach (var error in m_Errors)
                    text.AppendLine("  " + error);
                text.AppendLine();
            }

            var shown = GetArgProperties().Where(p => GetArgAttribute(p).ShowInUsage != DefaultBoolean.False).ToArray();
            text.AppendLine("Usage: " + AppDomain.CurrentDomain.FriendlyName + " " + string.Join(" ", shown.Select(p =>
            {
                var usage = string.Format("{0}{1}{2}<{3}>", options.ArgumentPrefix, p.Name, options.AssignmentDelimiter, GetArgAttribute(p).Usage ?? p.PropertyType.Name);
                return GetArgAttribute(p).Required ? usage : "[" + usage + "]";
            })));

            foreach (var property in shown)
            {
                var description = (DescriptionAttribute)Attribute.GetCustomAttribute(property, typeof(DescriptionAttribute), true);
                var line = string.Format("  {0}{1}{2}", options.ArgumentPrefix, property.Name, description == null ? string.Empty : "  " + description.Description);
                // A line longer than maxWidth is cut and ends in "..." in this stub, while BizArk
                // wraps help text onto further lines within maxWidth.
                text.AppendLine(line.Length > maxWidth && maxWidth > 3 ? line.Substring(0, maxWidth - 3) + "..." : line);
            }

            return text.ToString();
        }

        private CmdLineOptionsAttribute GetOptions()
        {
            return (CmdLineOptionsAttribute)Attribute.GetCustomAttribute(GetType(), typeof(CmdLineOptionsAttribute), true)
                   ?? new CmdLineOptionsAttribute();
        }

        private IEnumerable<PropertyInfo> GetArgProperties()
        {
            return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                            .Where(p => p.CanWrite && GetArgAttribute(p) != null);
        }

        private static CmdLineArgAttribute GetArgAttribute(PropertyInfo property)
        {
            return (CmdLineArgAttribute)Attribute.GetCustomAttribute(property, typeof(CmdLineArgAttribute), true);
        }

        private static bool Matches(PropertyInfo property, string name)
        {
            var alias = GetArgAttribute(property).Alias;
            return property.Name.Equals(name, StringComparison.OrdinalIgnoreCase)
                   || (alias != null && alias.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        private static object ConvertValue(Type type, string value)
        {
            if (type == typeof(bool) && value == null)
                return true;

            if (type.IsArray)
            {
                var items = (value ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (var i = 0; i < items.Length; i++)
                    array.SetValue(ConvertValue(type.GetElementType(), items[i].Trim()), i);
                return array;
            }

            if (type.IsEnum)
            {
                var parsed = Enum.Parse(type, value, true);
                if (!Enum.IsDefined(type, parsed))
                    throw new FormatException(string.Format("'{0}' is not a value of {1}.", value, type.Name));
                return parsed;
            }

            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }
    }
}
