using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Update.Internals
{
    public interface ICertificateValidator
    {
        /// <summary>
        /// It takes the certificate alone, while file signatures go through
        /// IFileCertificateValidator.
        /// </summary>
        bool IsValid(X509Certificate certificate);
    }
}
