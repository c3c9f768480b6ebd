/*
 * Returns the raw bytes of the certificate from the given assembly file's Authenticode signature;
 * an unsigned file makes GetCertificate throw.
 */
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Utilities.Security
{
    public class AssemblyCertificateProvider : IConnectionCertificateProvider
    {
        private readonly Assembly assembly;

        public AssemblyCertificateProvider(Assembly assembly)
        {
            this.assembly = assembly;
        }

        public byte[] GetCertificate()
        {
            return new X509Certificate2(X509Certificate.CreateFromSignedFile(assembly.Location)).GetRawCertData();
        }
    }
}
