/*
 * Exception thrown by AgentRetriever when no TeamCity agent's name matches the requested one; its
 * constructors only pass their arguments on to TeamCityException, including the serialization
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace RaltaZa.Helpers.TeamCity
{
    [Serializable]
    public class AgentNotFoundException : TeamCityException
    {
        public AgentNotFoundException()
        {
        }

        public AgentNotFoundException(string message) : base(message)
        {
        }

        public AgentNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected AgentNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
