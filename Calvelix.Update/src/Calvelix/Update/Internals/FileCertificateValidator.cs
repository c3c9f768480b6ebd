/*
 * Decides whether a file's Authenticode signer certificate passes the injected validator, turning
 * any failure into false instead of an exception.
 */
using NLog;
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Update.Internals
{
    public class FileCertificateValidator : IFileCertificateValidator
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly ICertificateValidator _certificateValidator;

        public FileCertificateValidator(ICertificateValidator certificateValidator)
        {
            _certificateValidator = certificateValidator;
        }

        public bool IsFileSignedWithValidCertificate(string setupFile)
        {
            try
            {
                // Throws for an unsigned or unreadable file. The catch below turns that into
                // false, just like a rejected certificate.
                var xCertificate = X509Certificate.CreateFromSignedFile(setupFile);
                var x509Certificate2 = new X509Certificate2(xCertificate);

                var result = _certificateValidator.IsValid(x509Certificate2);
                _logger.Info($"The certificate is valid: {result}");

                return result;
            }
            catch
            {
                // Covers every exception, including any thrown by the injected validator.
                _logger.Info($"The certificate of {setupFile} is invalid");
                return false;
            }
        }
    }
}
