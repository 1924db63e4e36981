/*
 * Parse turns one variables string into a string-to-string dictionary.
 */
using System.Collections.Generic;

namespace RaltaZa.Blocks.Agent
{
    public interface ISetEnvironmentVariableBlock
    {
        Dictionary<string, string> Parse(string variablesString);
    }
}
