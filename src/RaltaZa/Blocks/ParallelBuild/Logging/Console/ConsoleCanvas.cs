/*
 * Keeps colored text blocks, one per location, and paints them together as a single run of console
 * lines through a ConsoleDrawer. SetText fits each line to the console width when the block is
 * stored, by cutting it or wrapping it. ReDraw joins the blocks in location order and lets the
 * drawer repaint only the rows that changed. One lock guards the dictionary, so text can be set on
 * one thread while another redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console
{
    internal class ConsoleCanvas
    {
        private readonly ConsoleDrawer m_Drawer;
        private readonly object m_Lock = new object();
        private readonly Dictionary<ConsoleCanvasLocation, ConsoleTextInfo> m_Parts = new Dictionary<ConsoleCanvasLocation, ConsoleTextInfo>();

        public ConsoleCanvas()
        {
            m_Drawer = new ConsoleDrawer();
        }

        public void SetText(ConsoleCanvasLocation location, ConsoleCanvasMode mode, ConsoleColor color, string text)
        {
            SetText(location, mode, color, new[] { text });
        }

        /// <summary>
        /// Setting a location again replaces its earlier block. The width is read now, so blocks
        /// already stored are not refitted after a console resize.
        /// </summary>
        public void SetText(ConsoleCanvasLocation location, ConsoleCanvasMode mode, ConsoleColor color, string[] lines)
        {
            lock (m_Lock)
            {
                // A single null or empty line counts as no lines, so the block takes no rows
                // instead of one blank row.
                if(lines.Length == 1 && string.IsNullOrEmpty(lines[0]))
                    lines = new string[0];
                m_Parts[location] = new ConsoleTextInfo
                                        {
                            Color = color,
                            Lines = PrepareText(mode, lines)
                        };
            }
        }

        public void ReDraw()
        {
            lock (m_Lock)
            {
                // OrderBy with the key's default comparer sets the vertical order of blocks,
                // whatever order SetText was called in.
                var orderedParts = m_Parts.OrderBy(x => x.Key).Select(x => x.Value);
                var linesToDisplay = new List<ConsoleLine>();
                foreach (var part in orderedParts)
                {
                    linesToDisplay.AddRange(part.Lines.Select(x => new ConsoleLine { Line = x, Color = part.Color }));
                }
                m_Drawer.Draw(linesToDisplay.ToArray());
            }
        }

        /// <summary>
        /// Drawing zero lines blanks the rows shown last and moves the cursor back. The stored
        /// blocks are kept, so the next ReDraw shows them again.
        /// </summary>
        public void Hide()
        {
            lock (m_Lock)
            {
                m_Drawer.Draw(new ConsoleLine[0]);
            }
        }

        private static string[] PrepareText(ConsoleCanvasMode mode, string[] lines)
        {
            // Mono gives no columns when the output is not a terminal: nothing is cut or wrapped there
            var availableSpace = (System.Console.BufferWidth > 0 ? System.Console.BufferWidth : int.MaxValue) - 1;
            var result = new List<string>();
            foreach (var text in lines)
            {
                switch (mode)
                {
                    case ConsoleCanvasMode.Cut:
                        result.Add(CutTextIfNeeded(text, availableSpace));
                        break;
                    case ConsoleCanvasMode.Wrap:
                        result.AddRange(BreakTextToLines(text, availableSpace));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("mode", mode, null);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Example: a width of 80 gives availableSpace 79, and a 100-character line becomes its
        /// first 76 characters plus "...", 79 in all.
        /// </summary>
        private static string CutTextIfNeeded(string text, int availableSpace)
        {
            if(text.Length > availableSpace)
            {
                text = text.Substring(0, availableSpace - 3);
                text += "...";
            }
            return text;
        }

        /// <summary>
        /// Example with availableSpace 79: a 170-character line yields rows of 79, 79 and 12
        /// characters. Empty text yields no row, while Cut mode keeps it as an empty row.
        /// </summary>
        private static IEnumerable<string> BreakTextToLines(string text, int availableSpace)
        {
            if (!string.IsNullOrEmpty(text))
            {
                while (text.Length > availableSpace)
                {
                    yield return text.Substring(0, availableSpace);
                    text = text.Substring(availableSpace);
                }
                if(text != string.Empty)
                    yield return text;
            }
        }
    }
}
