// Stand-in for Castle.Core 3.x's Castle.Core.Internal.AttributesUtil.HasAttribute.
using System;
using System.Reflection;

namespace Castle.Core.Internal
{
    public static class AttributesUtil
    {
        public static bool HasAttribute<T>(this MemberInfo member) where T : Attribute
        {
            return Attribute.IsDefined(member, typeof(T), true);
        }
    }
}
