/*
 * Holds one console row's text and color. Equals compares both and returns false for null, so
 * ConsoleDrawer can skip unchanged rows.
 */
using System;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console
{
    internal class ConsoleLine : IEquatable<ConsoleLine>
    {
        public ConsoleColor Color { get; set; }

        public string Line { get; set; }

        public bool Equals(ConsoleLine other)
        {
            if(other == null)
                return false;
            return other.Color == Color && other.Line == Line;
        }
    }
}
