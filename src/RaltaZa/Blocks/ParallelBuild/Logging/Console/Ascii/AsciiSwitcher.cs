/*
 * Supplies the animation frame to draw right now, cycling through all loaded animations in a
 * random order. On first use it gathers the animations from both libraries. After that, each read
 * of CurrentFrame moves to the next animation after five seconds and to the next frame after 100
 * milliseconds, with positions and timestamps kept in fields. If the DisableRaltaZaAscii
 * environment variable is set to any value, it returns an empty frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii
{
    public class AsciiSwitcher : IAsciiSwitcher
    {
        /// <summary>
        /// MinValue times make the first read switch animation, moving the -1 positions to
        /// animation 0, frame 0.
        /// </summary>
        private DateTime m_LastAsciiSwitchTime = DateTime.MinValue;
        private DateTime m_LastFrameSwitchTime = DateTime.MinValue;
        private int m_AsciiPosition = -1;
        private int m_FramePosition = -1;
        
        private readonly TimeSpan m_SwitchAsciiSpan = TimeSpan.FromSeconds(5);
        private readonly TimeSpan m_SwitchFrameSpan = TimeSpan.FromMilliseconds(100);
        private readonly List<string[][]> m_List = new List<string[][]>();

        private bool m_Disabled;
        public AsciiSwitcher()
        {
            m_Disabled = Environment.GetEnvironmentVariable("DisableRaltaZaAscii") != null;
        }

        public string[] CurrentFrame
        {
            get {
                if (m_Disabled) return new string[0];
                
                InitOnce();
                if (DateTime.Now - m_LastAsciiSwitchTime > m_SwitchAsciiSpan)
                {
                    m_AsciiPosition = (m_AsciiPosition + 1) % m_List.Count;
                    m_FramePosition = 0;

                    m_LastAsciiSwitchTime = DateTime.Now;
                    m_LastFrameSwitchTime = DateTime.Now;
                }
                else if (DateTime.Now - m_SwitchFrameSpan > m_LastFrameSwitchTime)
                {
                    m_FramePosition = (m_FramePosition + 1) % m_List[m_AsciiPosition].Length;
                    m_LastFrameSwitchTime = DateTime.Now;
                }

                return m_List[m_AsciiPosition][m_FramePosition];
            }
        }

        private void InitOnce()
        {
            if (m_List.Any()) return;

            var aniGifLibrary = new AsciiGifLibrary();

            var aniAsciiLibrary = new AniAsciiLibrary();

            // Ordering by a fresh Guid per item shuffles the animations, so each run shows a
            // different sequence.
            var randomedList = aniGifLibrary.Files.Union(aniAsciiLibrary.Files).OrderBy(x => Guid.NewGuid());

            foreach (var frame in randomedList.Select(x => x.Frames))
                m_List.Add(frame);
        }
    }
}
