/*
 * Exception raised for TeamCity errors. It has the usual message and inner-exception constructors,
 * and the protected serialization constructor lets the [Serializable] type be rebuilt when it is
 * deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace RaltaZa.Helpers.TeamCity
{
    [Serializable]
    public class TeamCityException : Exception
    {
        public TeamCityException()
        {
        }

        public TeamCityException(string message) : base(message)
        {
        }

        public TeamCityException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected TeamCityException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
