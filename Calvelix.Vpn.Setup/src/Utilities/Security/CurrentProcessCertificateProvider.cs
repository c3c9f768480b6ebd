/*
 * Returns the raw certificate bytes from the signature of the executable the current process runs
 * from; an unsigned executable makes it throw.
 */
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Utilities.Security
{
    public class CurrentProcessCertificateProvider : IConnectionCertificateProvider
    {
        public byte[] GetCertificate()
        {
            ProcessModule processModule = Process.GetCurrentProcess().MainModule;
            return new X509Certificate2(X509Certificate.CreateFromSignedFile(processModule.FileName)).GetRawCertData();
        }
    }
}
