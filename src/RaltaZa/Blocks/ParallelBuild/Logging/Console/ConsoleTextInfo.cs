/*
 * Holds one canvas block: its prepared lines and the single color they share.
 */
using System;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console
{
    internal class ConsoleTextInfo
    {
        public ConsoleColor Color { get; set; }
        public string[] Lines { get; set; }
    }
}
