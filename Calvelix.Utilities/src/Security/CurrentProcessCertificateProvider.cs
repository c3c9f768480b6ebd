/*
 * Returns the raw DER bytes of the certificate that signed the running process's main executable,
 * found through the file path of its main module.
 */
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Utilities.Security;

public class CurrentProcessCertificateProvider : IConnectionCertificateProvider
{
    public byte[] GetCertificate()
    {
        var signerCert = new X509Certificate2(X509Certificate.CreateFromSignedFile(Process.GetCurrentProcess().MainModule.FileName));
        return signerCert.GetRawCertData();
    }
}
