using System.Security.Cryptography.X509Certificates;

namespace Calvelix.API.Certificate;

public interface ICertificateProvider
{
    /// <summary>
    /// The client certificate to present to the API, or null when none is installed.
    /// </summary>
    X509Certificate2 GetCertificate();
}
