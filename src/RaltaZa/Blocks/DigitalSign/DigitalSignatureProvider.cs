/*
 * Runs signtool once for a whole set of files, quoting each path and naming the certificate file
 * from the app settings. GetCertificateFile only checks that this file exists and throws if it
 * does not; SignFiles does not call it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RaltaZa.Helpers;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.DigitalSign
{
    /// <summary>
    /// Signs files with signtool (the SignToolPath setting) and the certificate file the CodeSigningCertificate setting names.
    /// </summary>
    public class DigitalSignatureProvider : IDigitalSignatureProvider
    {
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public DigitalSignatureProvider(IProcessRunnerHelper processRunnerHelper)
        {
            m_ProcessRunnerHelper = processRunnerHelper;
        }

        public void GetCertificateFile()
        {
            var certificate = RaltaZaAppSettings.Instance.CodeSigningCertificate.Value;
            if (!File.Exists(certificate))
                throw new RaltaZaFailedException("Code signing certificate not found: " + certificate);
        }

        public void SignFiles(IEnumerable<string> paths)
        {
            // Quotes keep a path containing spaces as a single argument.
            var files = paths.Select(p => "\"" + p + "\"").ToArray();
            // With no files there is nothing to sign, so signtool is not started.
            if (files.Length == 0)
                return;
            // For a.dll and "b c.exe" with certificate cert.pfx this gives: sign /f "cert.pfx"
            // "a.dll" "b c.exe".
            var arguments = string.Format("sign /f \"{0}\" {1}", RaltaZaAppSettings.Instance.CodeSigningCertificate.Value, string.Join(" ", files));
            m_ProcessRunnerHelper.Run(RaltaZaAppSettings.Instance.SignToolPath.Value, arguments);
        }
    }
}
