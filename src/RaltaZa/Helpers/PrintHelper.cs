/*
 * Builds a sorted, line-per-property text dump of an object's public and non-public instance
 * properties, each as Container.Property = value. Properties whose type implements
 * IHaveBuildProperties delegate to that object's own PrintValues, arrays are joined with commas,
 * and other values print via their string form, with null shown as NULL.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using BizArk.Core.CmdLine;

namespace RaltaZa.Helpers
{
    internal static class PrintHelper
    {
        internal static string PrintValues(object obj)
        {
            return PrintValues(obj, obj.GetType().Name);
        }        
        
        internal static string PrintValues(object obj, string containerName)
        {
            var lines = new List<string>();

            // Properties declared on CmdLineObject are skipped so only the object's own settings
            // appear.
            foreach (var propertyInfo in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                                        .Where(p => p.DeclaringType != typeof(CmdLineObject)))
            {
                string line;

                // The interface is matched by its simple name only.
                if (propertyInfo.PropertyType.GetInterface(typeof(IHaveBuildProperties).Name) != null)
                {
                    var insideBuildProperties = (IHaveBuildProperties)propertyInfo.GetValue(obj, null);
                    line = insideBuildProperties.PrintValues();
                }
                else if (propertyInfo.PropertyType.IsArray)
                {
                    var arrayValues = (System.Array)propertyInfo.GetValue(obj, null);
                    line = PrintArrayValues<object>(containerName, propertyInfo.Name, arrayValues, cell => cell.ToString());
                }
                else
                {
                    line = PrintValue(containerName, propertyInfo.Name, propertyInfo.GetValue(obj, null));
                }
                
                lines.Add(line);
            }

            // Sorting is by whole line, so nested output and plain properties interleave
            // alphabetically.
            lines.Sort();

            return string.Join(System.Environment.NewLine, lines);
        }

        internal static string PrintValue(string containerName, string name, object value)
        {
            return string.Format("{0}.{1} = {2}", containerName, name, value ?? "NULL");
        }

        internal static string PrintArrayValues<TCell>(string containerName, string name, IEnumerable array, System.Func<TCell,string> printCell)
        {
            var arrVals = new StringBuilder();

            if (array != null)
            {
                foreach (var arrayVal in array)
                    arrVals.Append(printCell((TCell)arrayVal)).Append(", ");
            }

            // Drops the trailing separator: for [1, 2] the builder holds "1, 2, " and becomes "1,
            // 2"; an empty or null array prints as an empty value.
            if (arrVals.Length > 0)
                arrVals.Remove(arrVals.Length - 2, 2);

            return PrintValue(containerName, name, arrVals.ToString());
        }
    }
}
