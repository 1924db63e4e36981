/*
 * Checks that every non-public instance field of a type whose name ends in Block has a field type
 * carrying InterceptAttribute, and otherwise throws one exception listing all offending field
 * types.
 */
using System;
using System.Linq;
using System.Reflection;
using Autofac.Extras.DynamicProxy2;
using ValraLor.Infrastructure.Common.ConfigWizard.Config;

namespace RaltaZa.Runners
{
    public class BlockLoggingInterceptorValidator : IBlockLoggingInterceptorValidator
    {
        public void Validate(Type type)
        {
            // The attribute is looked for on the field's type, not the field, and the name suffix
            // match is case-sensitive.
            var blocksWithoutIntercecpt = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.Name.EndsWith("Block"))
                .Select(f => f.FieldType)
                .Where(b => !b.HasAttribute<InterceptAttribute>())
                .ToList();
            if (blocksWithoutIntercecpt.Any())
            {
                throw new Exception(string.Format("The following blocks are missing the {0} attribute:\n{1}",
                                                  typeof(InterceptAttribute).FullName,
                                                  string.Join(Environment.NewLine, blocksWithoutIntercecpt)));
            }
        }
    }
}
