/*
 * Serializes colored console output across threads. Every method takes the same lock on the
 * ConsoleManager type object. All WriteLine and Write overloads funnel into the three-argument
 * Write, which saves the current colors, writes, and restores them. C# monitors are reentrant, so
 * the nested locks taken as one overload calls the next do not deadlock. Lock lets a caller run
 * several writes as one uninterrupted block.
 */
using System;

namespace RaltaZa.Runners.Lazy
{
    public static class ConsoleManager
    {
        /// <summary>
        /// Runs the action while holding the output lock. Calls from other threads wait until the
        /// action returns, but nested calls on the same thread still proceed.
        /// </summary>
        public static void Lock(Action action)
        {
            lock(typeof(ConsoleManager))
            {
                action.Invoke();
            }
        }

        public static void WriteLine()
        {
            // Passes an empty format, so only a newline is written, in the current colors.
            WriteLine(string.Empty);
        }

        public static void WriteLine(string format, params string[] args)
        {
            lock (typeof(ConsoleManager))
            {
                WriteLine(Console.ForegroundColor,Console.BackgroundColor,format,args);
            }
        }
        public static void WriteLine(ConsoleColor forground, string format, params string[] args)
        {
            lock (typeof(ConsoleManager))
            {
                WriteLine(forground, Console.BackgroundColor, format, args);
            }
        }
        public static void WriteLine(ConsoleColor forground, ConsoleColor background, string format, params string[] args)
        {
            lock (typeof(ConsoleManager))
            {
                // The newline is appended to the format before formatting. It is therefore written
                // in the chosen colors, inside the same locked write.
                Write(forground, background, format + Environment.NewLine, args);
            }
        }

        public static void Write(string format, params string[] args)
        {
            lock (typeof(ConsoleManager))
            {
                Write(Console.ForegroundColor, Console.BackgroundColor, format, args);
            }
        }
        public static void Write(ConsoleColor forground, string format, params string[] args)
        {
            lock (typeof(ConsoleManager))
            {
                Write(forground, Console.BackgroundColor, format, args);
            }
        }
        public static void Write(ConsoleColor forground, ConsoleColor background, string format, params string[] args)
        {
            lock (typeof(ConsoleManager))
            {
                // The current colors are captured before they are changed and put back after the
                // write. A colored call therefore leaves the console colors as it found them.
                var prevForground = Console.ForegroundColor;
                var prevBackground = Console.BackgroundColor;

                Console.ForegroundColor = forground;
                Console.BackgroundColor = background;
                // The format is used as a composite format string. Braces in it act as
                // placeholders for args, for example "{0} done" with "Build" prints "Build done".
                Console.Write(format, args);
                Console.ForegroundColor = prevForground;
                Console.BackgroundColor = prevBackground;
            }
        }
    }
}
