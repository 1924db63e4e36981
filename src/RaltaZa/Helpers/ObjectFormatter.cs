/*
 * Renders an object's public properties as one "Name: value" line each, ordered alphabetically by
 * property name.
 */
using System.Linq;
using System.Text;
using Castle.Core.Internal;

namespace RaltaZa.Helpers
{
    public class ObjectFormatter : IObjectFormatter
    {
        public string Format(object @object)
        {
            var builder = new StringBuilder();

            // ForEach is Castle's extension, and a null property value prints as an empty string
            // after the colon.
            @object.GetType().GetProperties().OrderBy(p => p.Name).ForEach(p => builder
                .AppendFormat("{0}: {1}", p.Name, p.GetValue(@object))
                .AppendLine());
            return builder.ToString();
        }
    }
}
