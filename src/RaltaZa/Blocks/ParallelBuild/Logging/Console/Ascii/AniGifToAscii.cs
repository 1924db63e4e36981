using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii
{
    internal class AniGifToAscii
    {
        public IEnumerable<string[][]> Convert(IEnumerable<Image> images)
        {
            return images.Select(Convert);
        }

        public string[][] Convert(Image image)
        {
            // Only the first frame dimension is used. Each returned frame holds one string per
            // pixel row.
            FrameDimension dimension = new FrameDimension(image.FrameDimensionsList[0]);
            //Gets the total number of frames in the .gif
            int frameCount = image.GetFrameCount(dimension);

            var asciiFrames = new List<string[]>();

            //More accurate characters for mapping color to ascii:  $@B%8&WM#*oahkbdpqwmZO0QLCJUYXzcvunxrjft/\|()1{}[]?-_+~<>i!lI;:,\"^`'. 
            char[] chars = { '#', '#', '@', '%', '=', '+', '*', ':', '-', '.', ' ' };

            for (int i = 0; i < frameCount; i++)
            {
                var asciiRows = new List<string>();
                
                //Selects one frame at a time
                image.SelectActiveFrame(dimension, i);

                for (int y = 0; y < image.Height; y++)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    for (int x = 0; x < image.Width; x++)
                    {
                        // The image must be a Bitmap, or this cast throws InvalidCastException.
                        var pixel = ((Bitmap)image).GetPixel(x, y);
                        // Calculate the additive ("Light") color average of the RGB channels
                        var avgPixel = (pixel.R + pixel.G + pixel.B) / 3;
                        // Map that to the array of characters by way of division
                        var index = (avgPixel * (chars.Length - 1)) / 255;

                        stringBuilder.Append(chars[index]);
                    }

                    asciiRows.Add(stringBuilder.ToString());
                }

                asciiFrames.Add(asciiRows.ToArray());
            }

            return asciiFrames.ToArray();
        }
    }
}
