// Stand-in for BizArk.Core's array extensions.
using System.Linq;

namespace BizArk.Core.Extensions.ArrayExt
{
    public static class ArrayExt
    {
        public static string[] RemoveEmpties(this string[] values)
        {
            return values == null ? null : values.Where(value => !string.IsNullOrEmpty(value)).ToArray();
        }
    }
}
