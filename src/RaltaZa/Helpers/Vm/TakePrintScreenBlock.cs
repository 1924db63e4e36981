/*
 * Captures the virtual machine's screen and saves it as a PNG, named by the local time, into a
 * folder mapped through NetUseBlock.ToLocalPath. The image is always disposed. Errors while saving
 * are logged and turned into a build failure.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.TeamFoundation.Build.Client;
using RaltaZa.Blocks.Remote;
using RaltaZa.Logging;

namespace RaltaZa.Helpers.Vm
{
    using System.Drawing.Imaging;

    public class TakePrintScreenBlock : ITakePrintScreenBlock
    {
        private readonly IRaltaZaLogger m_Logger;

        public TakePrintScreenBlock(IRaltaZaLogger logger)
        {
            this.m_Logger = logger;
        }

        public void TakePrintScreen(IConnectedVm connectedVm, string pathToSavePrintScreen)
        {
            // The capture happens outside the try, so a capture failure propagates unchanged
            // instead of becoming a build failure.
            using (var screenImage = connectedVm.CaptureScreenImage())
            {
                try
                {
                    // hh is a 12-hour clock and tt adds the AM/PM designator, so the hour alone
                    // does not tell morning from evening.
                    var filename = $"{DateTime.Now:yyyy-MM-dd_hh-mm-ss-tt}.png";
                    var path = NetUseBlock.ToLocalPath(pathToSavePrintScreen);
                    var actualFilePath = Path.Combine(path, filename);

                    using (var fileStream = File.OpenWrite(actualFilePath))
                    {
                        // Single throws unless exactly one installed encoder reports the PNG MIME
                        // type; that exception is caught below.
                        ImageCodecInfo pngCodec = ImageCodecInfo.GetImageEncoders().Single(x => x.MimeType == "image/png");

                        var encoderParameters = new EncoderParameters(1);
                        var encoder = new EncoderParameter(Encoder.Quality, 75L);
                        encoderParameters.Param[0] = encoder;

                        screenImage.Save(fileStream, pngCodec, encoderParameters);
                        m_Logger.Info("Screen Shot: " + actualFilePath);
                    }
                }
                catch (Exception ex)
                {
                    m_Logger.Error($"Error taking PrintScreen", ex);
                    throw new BuildFailedException("Taking ScreenShot has failed");
                }
            }
        }
    }
}
