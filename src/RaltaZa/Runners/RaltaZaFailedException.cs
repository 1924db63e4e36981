/*
 * Runner failure whose reason is stored both as the exception message and in the read-only
 * FailureReason property.
 */
using System;

namespace RaltaZa.Runners
{
    public class RaltaZaFailedException : Exception
    {
        public string FailureReason { get; private set; }

        public RaltaZaFailedException(string failureReason)
            : base(failureReason)
        {
            FailureReason = failureReason;
        }
    }
}
