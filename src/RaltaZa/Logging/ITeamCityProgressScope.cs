/*
 * An empty interface over IDisposable, so a scope of this type ends when it is disposed.
 */
using System;

namespace RaltaZa.Logging
{
    public interface ITeamCityProgressScope : IDisposable
    {
    }
}
