/*
 * Expression-tree and reflection helpers that take the name of a called method or a read member
 * out of a lambda. DumpToString renders an object's public readable properties and fields as "Type
 * { Name=Value, ... }" for logs. It goes one level deep: FormatValue quotes strings, lists
 * enumerables in brackets and formats other values with the invariant culture. GetMethodInfo and
 * GetMethodName both rely on GetCalledMethod.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace ValraLor.Infrastructure.Common.Helpers
{
    public static class ObjectHelper
    {
        /// <summary>
        /// Wraps a single item in a one-element array.
        /// </summary>
        public static T[] AsArray<T>(this T item)
        {
            return new[] { item };
        }

        /// <summary>
        /// The method called in the body of the expression, e.g. GetMethodInfo&lt;Foo&gt;(f =&gt; f.Bar()).
        /// </summary>
        public static MethodInfo GetMethodInfo<T>(Expression<Action<T>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            return GetCalledMethod(expression.Body);
        }

        /// <summary>
        /// The name of the method called in the body of the expression, e.g. GetMethodName(() =&gt; foo.Bar()).
        /// </summary>
        public static string GetMethodName(Expression<Action> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            return GetCalledMethod(expression.Body).Name;
        }

        /// <summary>
        /// The name of the property or field read in the expression, e.g. GetMemberName&lt;Foo&gt;(f =&gt; f.Key).
        /// </summary>
        public static string GetMemberName<T>(Expression<Func<T, object>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            var body = expression.Body;
            var unary = body as UnaryExpression;
            // For a value-type member the compiler wraps the access in a conversion to object, so
            // f => f.Count becomes Convert(f.Count); unwrapping it reaches the MemberExpression.
            if (unary != null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }

            var member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must read a property or a field: " + expression, "expression");
            }

            // Only the last member in a chain is named, so f => f.A.B gives "B".
            return member.Member.Name;
        }

        /// <summary>
        /// The object's type and its public properties and fields as "Name=Value" pairs, for logs.
        /// </summary>
        public static string DumpToString(object value)
        {
            if (value == null)
            {
                return "null";
            }

            var type = value.GetType();
            // Simple values are formatted directly instead of listing their members.
            if (type.IsPrimitive || value is string || value is decimal || value is DateTime || value is Enum || value is Guid)
            {
                return FormatValue(value);
            }

            var builder = new StringBuilder();
            builder.Append(type.Name).Append(" {");
            var first = true;
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Write-only properties are skipped, and so are indexers, which need arguments
                // that GetValue(value, null) cannot supply.
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }

                object propertyValue;
                try
                {
                    propertyValue = property.GetValue(value, null);
                }
                catch (Exception ex)
                {
                    // A getter that throws is shown by its exception type name, for example
                    // "<InvalidOperationException>", so that one failing property does not end the
                    // dump.
                    propertyValue = "<" + ex.GetType().Name + ">";
                }

                AppendPair(builder, property.Name, propertyValue, ref first);
            }

            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Fields are listed after all properties.
                AppendPair(builder, field.Name, field.GetValue(value), ref first);
            }

            builder.Append(" }");
            return builder.ToString();
        }

        private static void AppendPair(StringBuilder builder, string name, object value, ref bool first)
        {
            // first chooses the separator, " " before the first pair and ", " after it, which
            // gives for example: Foo { A=1, B="x" }
            builder.Append(first ? " " : ", ").Append(name).Append('=').Append(FormatValue(value));
            first = false;
        }

        private static string FormatValue(object value)
        {
            if (value == null)
            {
                return "null";
            }

            if (value is string)
            {
                // Strings are checked before IEnumerable because a string enumerates as chars;
                // otherwise "ab" would print as [a, b].
                return "\"" + value + "\"";
            }

            var enumerable = value as IEnumerable;
            if (enumerable != null)
            {
                var items = new StringBuilder("[");
                var first = true;
                foreach (var item in enumerable)
                {
                    // Elements are formatted only one level deep, so a nested collection prints
                    // through its own ToString.
                    items.Append(first ? string.Empty : ", ").Append(item is string ? "\"" + item + "\"" : Convert.ToString(item, CultureInfo.InvariantCulture));
                    first = false;
                }

                return items.Append(']').ToString();
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static MethodInfo GetCalledMethod(Expression body)
        {
            // One unary node, such as a conversion around the call, is stripped before a method
            // call is expected.
            var unary = body as UnaryExpression;
            if (unary != null)
            {
                body = unary.Operand;
            }

            var call = body as MethodCallExpression;
            if (call == null)
            {
                throw new ArgumentException("The expression must call a method: " + body);
            }

            // For a chained call such as () => a.B().C(), the outermost call, C, is returned.
            return call.Method;
        }
    }
}
