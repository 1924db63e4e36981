/*
 * Tests a member for an attribute type; inherited attributes and subclasses of that type count as
 * matches.
 */
using System;
using System.Reflection;

namespace ValraLor.Infrastructure.Common.ConfigWizard.Config
{
    public static class AttributeExtensions
    {
        public static bool HasAttribute<TAttribute>(this MemberInfo member) where TAttribute : Attribute
        {
            return Attribute.IsDefined(member, typeof(TAttribute), true);
        }
    }
}
