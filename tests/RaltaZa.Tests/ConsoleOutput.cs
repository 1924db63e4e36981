using System;
using System.IO;

namespace RaltaZa.Tests
{
    /// <summary>
    /// What an action writes to the console (the program's log goes there).
    /// </summary>
    public static class ConsoleOutput
    {
        /// <summary>
        /// Console.Out is shared by the whole process, so this capture relies on test
        /// parallelization being disabled for the assembly.
        /// </summary>
        public static string Of(Action action)
        {
            var output = new StringWriter();
            var previousOut = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so a failing assertion inside the action does not leave
                // later tests writing into this writer.
                Console.SetOut(previousOut);
            }

            return output.ToString();
        }
    }
}
