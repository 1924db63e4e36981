/*
 * Logger whose Debug, Info, Warn and ErrorFormat take a format string plus args, while Error takes
 * a message object and an optional exception.
 */
using ValraLor.Infrastructure.Common.Attributes;

namespace RaltaZa.Logging
{
    public interface IRaltaZaLogger
    {
        [StringFormatMethod("msg")]
        void Debug(string msg, params object[] args);

        [StringFormatMethod("msg")]
        void Info(string msg, params object[] args);

        [StringFormatMethod("msg")]
        void Warn(string msg, params object[] args);

        [StringFormatMethod("msg")]
        void ErrorFormat(string msg, params object[] args);

        /// <summary>
        /// Error is not marked as a format method; its exception defaults to null.
        /// </summary>
        void Error(object msg, System.Exception exception = null);
    }
}
