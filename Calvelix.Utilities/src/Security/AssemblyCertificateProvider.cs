/*
 * Returns the DER bytes of the certificate that signed the given assembly's file, read from the
 * Authenticode signature at the assembly's load location; CreateFromSignedFile throws when the
 * file is unsigned.
 */
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Utilities.Security;

public class AssemblyCertificateProvider : IConnectionCertificateProvider
{
    private readonly Assembly _assembly;

    public AssemblyCertificateProvider(Assembly assembly)
    {
        _assembly = assembly;
    }

    public byte[] GetCertificate()
    {
        var signerCert = new X509Certificate2(X509Certificate.CreateFromSignedFile(_assembly.Location));
        return signerCert.GetRawCertData();
    }
}
