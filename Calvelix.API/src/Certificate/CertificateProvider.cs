using System.Security.Cryptography.X509Certificates;
using NLog;

namespace Calvelix.API.Certificate;

/// <summary>
/// Finds the client certificate in the personal certificate store of the current user, then of the
/// machine: a currently valid one with a private key whose common name is the expected name (the
/// hashed certificate secret the programs pass in).
/// </summary>
public class CertificateProvider : ICertificateProvider
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// The parameter names are the ones the programs bind by name: the service passes
    /// ExpectedCommonName, the application CertificateSecret; both carry the expected common name.
    /// </summary>
    public CertificateProvider(string ExpectedCommonName = null, string CertificateSecret = null)
    {
        this.ExpectedCommonName = ExpectedCommonName ?? CertificateSecret;
    }

    public string ExpectedCommonName { get; }

    public string CertificateSecret => ExpectedCommonName;

    public X509Certificate2 GetCertificate()
    {
        if (string.IsNullOrEmpty(ExpectedCommonName))
        {
            return null;
        }

        return FindIn(StoreLocation.CurrentUser) ?? FindIn(StoreLocation.LocalMachine);
    }

    private X509Certificate2 FindIn(StoreLocation location)
    {
        try
        {
            using var store = new X509Store(StoreName.My, location);
            store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            var now = DateTime.Now;

            return store.Certificates
                .Find(X509FindType.FindBySubjectName, ExpectedCommonName, validOnly: false)
                .Where(c => c.HasPrivateKey && c.NotBefore <= now && now <= c.NotAfter)
                .FirstOrDefault(c => c.GetNameInfo(X509NameType.SimpleName, forIssuer: false) == ExpectedCommonName);
        }
        catch (Exception ex) when (ex is System.Security.Cryptography.CryptographicException or PlatformNotSupportedException)
        {
            _logger.Warn($"Certificate store {location} could not be read: {ex.Message}");
            return null;
        }
    }
}
