/*
 * Repaints a block of lines in place at the console cursor. It remembers the last block drawn and
 * expects the cursor to still sit on that block's last row. Unchanged rows are skipped, changed
 * rows are padded to erase old characters, and rows no longer needed are blanked. Afterwards the
 * cursor is placed where the next call expects it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console
{
    internal class ConsoleDrawer
    {
        public void Draw(ConsoleLine[] lines)
        {
            // The buffer height is checked once. Below 80 rows an error is printed, and every Draw
            // call then returns without drawing.
            if(!VerifyScreenBuffer())
                return;
            lock (m_Lock)
            {
                var newDisplayedLines = new List<ConsoleLine>();
                var numberOfLines = Math.Min(lines.Length, m_DisplayedLines.Length);
                for (int i = 0; i < numberOfLines; i++)
                {
                    var oldLine = m_DisplayedLines[i];
                    var newLine = lines[i];
                    // When color and text are equal, an empty string is written, which leaves the
                    // old row on screen and only moves on to the next row.
                    if(newLine.Equals(oldLine))
                        newDisplayedLines.Add(new ConsoleLine {Line = string.Empty});
                    else
                        newDisplayedLines.Add(new ConsoleLine() {Line = RewriteLine(newLine, oldLine.Line.Length), Color = newLine.Color});
                }

                if (lines.Length > m_DisplayedLines.Length)
                {
                    newDisplayedLines.AddRange(lines.Skip(numberOfLines));
                }
                else if (m_DisplayedLines.Length > lines.Length)
                {
                    for (int i = lines.Length; i < m_DisplayedLines.Length; i++)
                        newDisplayedLines.Add(new ConsoleLine {Line = new string(' ', m_DisplayedLines[i].Line.Length)});
                }

                InnerDraw(newDisplayedLines);

                if (m_DisplayedLines.Length > lines.Length)
                {
                    // Example: three old rows and one new row leave the cursor two rows below the
                    // new last row, so it moves up two. With zero new rows it would land one row
                    // above the block, so it goes one row down and to column 0, where the block
                    // began.
                    var newTop = System.Console.CursorTop - (m_DisplayedLines.Length - lines.Length);
                    if (lines.Length == 0)
                    {
                        newTop++;
                        System.Console.CursorLeft = 0;
                    }
                    System.Console.CursorTop = newTop;
                }

                m_DisplayedLines = lines;
            }
        }

        private void InnerDraw(List<ConsoleLine> lines)
        {
            System.Console.CursorLeft = 0;
            // Moving up count minus one rows reaches the first row. Because no newline follows the
            // last written line, the cursor stays on the last row for the next call.
            if(m_DisplayedLines.Length > 1)
                System.Console.CursorTop -= (m_DisplayedLines.Length - 1);
            var defaultColor = System.Console.ForegroundColor;
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                System.Console.ForegroundColor = line.Color;
                System.Console.Write(line.Line);
                if (i < lines.Count - 1)
                    System.Console.WriteLine();

            }
            System.Console.ForegroundColor = defaultColor;
        }

        private bool VerifyScreenBuffer()
        {
            if(m_BufferCheckResult.HasValue)
                return m_BufferCheckResult.Value;
            m_BufferCheckResult = System.Console.BufferHeight >= 80;
            if(!m_BufferCheckResult.Value)
            {
                System.Console.WriteLine("ERROR: Please increase your Screen Buffer Size Height from {0} to 9999", System.Console.BufferHeight);
            }
            return m_BufferCheckResult.Value;
        }

        /// <summary>
        /// Example: an old length of 20 and the new text "Done" give 16 trailing spaces. A longer
        /// new line gets none.
        /// </summary>
        private static string RewriteLine(ConsoleLine newLine, int oldLength)
        {
            var deltaLength = oldLength - newLine.Line.Length;
            if (deltaLength < 0)
                deltaLength = 0;
            var spaces = new string(' ', deltaLength);
            return newLine.Line + spaces;
        }

        private ConsoleLine[] m_DisplayedLines = new ConsoleLine[0];
        private readonly object m_Lock = new object();
        private bool? m_BufferCheckResult;
    }
}
