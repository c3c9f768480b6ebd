/*
 * Returns the raw certificate bytes from the signature of a file fixed at construction; the file
 * is read anew on every call, and an unsigned file throws.
 */
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Utilities.Security
{
    public class FileCertificateProvider : IConnectionCertificateProvider
    {
        private readonly string filePath;

        public FileCertificateProvider(string filePath)
        {
            this.filePath = filePath;
        }

        public byte[] GetCertificate()
        {
            return new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath)).GetRawCertData();
        }
    }
}
