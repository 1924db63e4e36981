// Stand-in for PetaPoco's poco mapping: public properties as columns, values converted to and from the database.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace PetaPoco
{
    internal class PocoMapper
    {
        private readonly Type m_Type;
        private readonly bool m_IsScalar;
        private readonly PropertyInfo[] m_PropertyByColumn;

        public PocoMapper(Type type, IDataRecord record)
        {
            m_Type = type;
            m_IsScalar = IsScalar(type);
            m_PropertyByColumn = new PropertyInfo[record.FieldCount];
            if (m_IsScalar)
            {
                return;
            }

            for (var column = 0; column < record.FieldCount; column++)
            {
                var property = FindProperty(type, record.GetName(column));
                m_PropertyByColumn[column] = property != null && property.CanWrite ? property : null;
            }
        }

        public object Map(IDataRecord record)
        {
            if (m_IsScalar)
            {
                return FromDbValue(record.GetValue(0), m_Type);
            }

            var poco = Activator.CreateInstance(m_Type, true);
            for (var column = 0; column < m_PropertyByColumn.Length; column++)
            {
                var property = m_PropertyByColumn[column];
                if (property == null || record.IsDBNull(column))
                {
                    continue;
                }

                property.SetValue(poco, FromDbValue(record.GetValue(column), property.PropertyType), null);
            }

            return poco;
        }

        /// <summary>
        /// Every public readable property without index parameters is a column here. PetaPoco also
        /// honours its mapping attributes, such as [Column], [Ignore] and [ResultColumn], which
        /// this stub does not read.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetColumns(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.CanRead && property.GetIndexParameters().Length == 0);
        }

        public static PropertyInfo FindProperty(Type type, string name)
        {
            return GetColumns(type).FirstOrDefault(property => property.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        public static object ToDbValue(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }

            var type = value.GetType();
            return type.IsEnum ? Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture) : value;
        }

        public static object FromDbValue(object value, Type targetType)
        {
            var underlying = Nullable.GetUnderlyingType(targetType);
            if (value == null || value == DBNull.Value)
            {
                return targetType.IsValueType && underlying == null ? Activator.CreateInstance(targetType) : null;
            }

            var type = underlying ?? targetType;
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type.IsEnum)
            {
                var text = value as string;
                return text != null
                    ? Enum.Parse(type, text, true)
                    : Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }

            if (type == typeof(Guid))
            {
                var bytes = value as byte[];
                return bytes != null ? new Guid(bytes) : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static bool IsScalar(Type type)
        {
            var actual = Nullable.GetUnderlyingType(type) ?? type;
            return actual.IsPrimitive || actual.IsEnum || actual == typeof(string) || actual == typeof(decimal)
                || actual == typeof(DateTime) || actual == typeof(DateTimeOffset) || actual == typeof(TimeSpan)
                || actual == typeof(Guid) || actual == typeof(byte[]);
        }
    }
}
