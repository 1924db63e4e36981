// Stand-in for EcmaScript.NET's EcmaScriptRuntimeException: a script error with its position in the source.
using System;

namespace EcmaScript.NET
{
    [Serializable]
    public class EcmaScriptRuntimeException : Exception
    {
        public EcmaScriptRuntimeException(string detail, int lineNumber, string lineSource, int columnNumber)
            : base(detail)
        {
            LineNumber = lineNumber;
            LineSource = lineSource;
            ColumnNumber = columnNumber;
        }

        public int LineNumber { get; private set; }

        public string LineSource { get; private set; }

        public int ColumnNumber { get; private set; }
    }
}
