/*
 * Reads the pixel width and height of the primary display's full bounds, including any area a
 * taskbar covers.
 */
using System.Windows.Forms;

namespace RaltaZa.Blocks.Agent.ScreenResolution
{
    public class ScreenResolutionRetriever : IScreenResolutionRetriever
    {
        public int GetWidth()
        {
            return Screen.PrimaryScreen.Bounds.Width;
        }

        public int GetHeight()
        {
            return Screen.PrimaryScreen.Bounds.Height;
        }
    }
}
