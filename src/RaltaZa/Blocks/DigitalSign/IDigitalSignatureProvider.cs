/*
 * GetCertificateFile returns nothing; SignFiles takes any enumerable of file paths.
 */
using System.Collections.Generic;

namespace RaltaZa.Blocks.DigitalSign
{
    public interface IDigitalSignatureProvider
    {
        void GetCertificateFile();
        void SignFiles(IEnumerable<string> paths);
    }
}
