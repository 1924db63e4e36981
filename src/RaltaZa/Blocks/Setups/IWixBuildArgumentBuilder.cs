/*
 * A fluent builder: both AppendArgument overloads return the builder so calls can chain, and
 * GetArguments returns a string-to-string dictionary.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Setups
{
    public interface IWixBuildArgumentBuilder
    {
        IWixBuildArgumentBuilder AppendArgument(string argumentName, string argumentValue);
        IWixBuildArgumentBuilder AppendArgument(string argumentName, bool argumentValue);
        IDictionary<string, string> GetArguments();
    }
}
