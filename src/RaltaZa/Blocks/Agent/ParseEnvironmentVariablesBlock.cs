/*
 * Turns a semicolon-separated list of name=value pairs into a dictionary, and wraps any parse
 * failure in an exception that quotes the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Blocks.Agent
{
	internal class ParseEnvironmentVariablesBlock : ISetEnvironmentVariableBlock
	{
		public Dictionary<string, string> Parse(string variablesString)
		{
			try
			{
				// The key is the text before the first '=' and the value is everything after it,
				// so "A=1;;B=x=y" gives A→"1" and B→"x=y"; null input returns null.
				return variablesString?.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToDictionary(s => s.Split('=')[0], s => s.Split(new[] { '=' }, 2)[1]);
			}
			catch
			{
				throw new Exception("environmentVariables can't be parsed, please verify the string: "+ variablesString);
			}

		}
	}
}
