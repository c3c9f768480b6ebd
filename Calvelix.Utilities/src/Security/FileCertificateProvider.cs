/*
 * Reads the signer certificate from the Authenticode signature of the file whose path was given at
 * construction, and returns its raw DER bytes on each call.
 */
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Utilities.Security;

public class FileCertificateProvider : IConnectionCertificateProvider
{
    private readonly string _filePath;

    public FileCertificateProvider(string filePath)
    {
        _filePath = filePath;
    }

    public byte[] GetCertificate()
    {
        var signerCert = new X509Certificate2(X509Certificate.CreateFromSignedFile(_filePath));
        return signerCert.GetRawCertData();
    }
}
