/*
 * Castle DynamicProxy interceptor for logging. Each intercepted call runs inside a TeamCity
 * progress scope named after the target type. Before the call it logs the method and every
 * argument at debug level. After it, it logs the return value and the time the call took.
 * Arguments and the return value are both turned into text by GetArgumentAsString, which handles
 * arrays, object sequences and IHaveBuildProperties on their own paths before falling back to
 * ToString.
 */
using Castle.DynamicProxy;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RaltaZa.Helpers;

namespace RaltaZa.Logging
{
    public class LoggingInterceptor : IInterceptor
    {
        public const string InterceptorName = "LoggingInterceptor";

        private readonly IRaltaZaLogger m_Log;
        private readonly ITeamCityInteractLogger m_TcLogger;
        private readonly IStopwatch m_Stopwatch;


        private const string NullString = "NULL";

        public LoggingInterceptor(IRaltaZaLogger log, ITeamCityInteractLogger tcLogger, IStopwatch stopwatch)
        {
            m_Log = log;
            m_TcLogger = tcLogger;
            m_Stopwatch = stopwatch;
        }

        public void Intercept(IInvocation invocation)
        {
            var readableName = GetPrettyName(invocation);
            // The progress scope wraps logging and the call itself. If Proceed throws, the scope
            // is still disposed, but the exception propagates and the "After" log never runs.
            using (var progressScope = m_TcLogger.ProgressScope(readableName))
            {
                var method = GetMethodName(invocation);

                BeforeInvoking(invocation, method);

                // Only Proceed is timed, so argument formatting is not part of the reported
                // duration.
                var sw = m_Stopwatch.StartNew();
                invocation.Proceed();
                var timeSpan = sw.Elapsed;
                AfterInvoking(invocation, method, timeSpan);
            }
        }

        private static string GetMethodName(IInvocation invocation)
        {
            return string.Format("{0}.{1}", invocation.TargetType.Name, invocation.Method.Name);
        }

        private static string GetPrettyName(IInvocation invocation)
        {
            var blockName = invocation.TargetType.Name;
            // The trailing "Block" suffix is removed before spacing, so "ParallelBuildBlock"
            // becomes "ParallelBuild" and then "Parallel Build".
            if (blockName.EndsWith("Block")) blockName = blockName.Substring(0, blockName.Length - ("Block".Length));
            return AddSpacesToSentence(blockName);
        }

        private static string AddSpacesToSentence(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;
            StringBuilder newText = new StringBuilder();
            foreach (char c in text)
            {
                // Only ASCII capitals start a new word, and each one gets a space. So "XmlToHtml"
                // gives "Xml To Html" and "TFSRunner" gives "T F S Runner". Trim removes the space
                // placed before the first capital.
                if (c >= 'A' && c <= 'Z')
                    newText.Append(' ');
                newText.Append(c);
            }
            return newText.ToString().Trim();
        }

        private void AfterInvoking(IInvocation invocation, string method, TimeSpan timeSpan)
        {
            var returnValueAsString = GetArgumentAsString(invocation.ReturnValue);
            m_Log.Debug("After: {0} [{1}] ({2})", method, returnValueAsString, timeSpan);
            // The "After" line always shows a value, which is "NULL" for void methods. The
            // separate "Return Value" line is written only when the method's return type is not
            // Void.
            if (invocation.Method.ReturnParameter != null && invocation.Method.ReturnParameter.ParameterType.Name != "Void")
                PrintParam("Return Value", returnValueAsString);
        }

        private void BeforeInvoking(IInvocation invocation, string method)
        {
            var hasArguments = invocation.Method.GetParameters().Any();
            m_Log.Debug("Before: {0}. {1}",
                method, hasArguments ? "Arguments:" : string.Empty);

            if (hasArguments)
            {
                // Parameters and Arguments are read by the same index, so each argument is logged
                // under its declared parameter name.
                for (int i = 0; i < invocation.Method.GetParameters().Length; i++)
                {
                    var param = invocation.Method.GetParameters()[i];
                    var arg = invocation.Arguments[i];
                    PrintParam(param.Name, arg);
                }
            }
        }

        private void PrintParam(string paramName, object argument)
        {
            // Empty lines are dropped. A single-line value stays on the same line as the name. For
            // a multi-line value, every line starts on a new line indented 14 spaces, so "a\n\nb"
            // prints as the name followed by two indented lines "a" and "b".
            string[] lines = GetArgumentAsString(argument).Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
            string spaces = lines.Length <= 1 ? string.Empty : Environment.NewLine + "              ";
            string result = spaces + string.Join(spaces, lines);
            m_Log.Debug("       " + paramName + ": " + result);
        }

        private static string GetArgumentAsString(object arg)
        {
            if (arg == null)
                return NullString;

            var type = arg.GetType();
            if (type.IsArray)
            {
                var elementType = type.GetElementType();
                if (elementType.IsPrimitive)
                {
                    // Only int, double and long arrays are joined here. Other primitive element
                    // types leave the switch and continue to the later checks.
                    switch (elementType.FullName)
                    {
                        case "System.Int32": return string.Join(", ", (arg as int[]) ?? new int[0]);
                        case "System.Double": return string.Join(", ", (arg as double[]) ?? new double[0]);
                        case "System.Int64": return string.Join(", ", (arg as long[]) ?? new long[0]);
                    }
                }
                else
                {
                    // Arrays of reference types cast to object[] through array covariance and are
                    // joined with ", ". An array of a non-primitive value type, such as decimal[],
                    // matches neither cast and gives an empty string.
                    var arrayOfObject = (arg as string[]) ?? (arg as object[]) ?? new object[0];
                    return string.Join(", ", arrayOfObject);
                }
            }

            // Through covariance this matches sequences of reference types, not sequences of value
            // types, and not string, which is IEnumerable<char>. Items are joined with "," with no
            // space, unlike arrays.
            var enumerable = arg as IEnumerable<object>;
            if (enumerable != null)
            {
                return string.Join(",", Array.ConvertAll<object, string>(enumerable.ToArray(), Convert.ToString));
            }

            var withProperties = arg as IHaveBuildProperties;
            if (withProperties != null)
                return withProperties.PrintValues();

            return arg.ToString();
        }
    }
}
