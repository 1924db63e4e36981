using System;
using System.Runtime.Serialization;

namespace ValraLor.Infrastructure.Common.Exceptions
{
    /// <summary>
    /// A process could not be run (it failed to start or its output could not be read).
    /// </summary>
    [Serializable]
    public class ProcessRunException : Exception
    {
        public ProcessRunException(string message)
            : base(message)
        {
        }

        public ProcessRunException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ProcessRunException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
