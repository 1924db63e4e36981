/*
 * Validates the Type passed in; it has no return value.
 */
using System;

namespace RaltaZa.Runners
{
    public interface IBlockLoggingInterceptorValidator
    {
        void Validate(Type type);
    }
}
