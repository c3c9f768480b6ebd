using System;
using System.Security.Cryptography.X509Certificates;
using NLog;
using Calvelix.Utilities.Security.Exceptions;
using Calvelix.Utilities.Security.WinTrust.Enums;

namespace Calvelix.Utilities.Security
{
    /// <summary>
    /// Validates Calvelix certificates throughout the service framework
    /// </summary>
    public class CalvelixCertificateValidator : ICalvelixCertificateValidator
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly (string Thumbprint, string SerialNumber) _release =
            (Thumbprint: "c7e20c653051ad0de17b31281d6f7aa495ea17c4",
                SerialNumber: "b8c3534d64a7adb4137dc0bc9892e9c1");

        private readonly (string Thumbprint, string SerialNumber) _debug =
            (Thumbprint: "26347155bcaa9f16cf8db887a227f96459b2105b", SerialNumber: "b8c3534d64a7adb4137dc1bc9892e9c2");

        /// <summary>
        /// Ensures that calvelix issued the given file
        /// </summary>
        /// <param name="filePath">File to validate</param>
        /// <exception cref="Calvelix.Utilities.Security.Exceptions.CertificateValidationException">
        /// If anything does not check out
        /// </exception>
        public Task EnsureValid(string filePath)
        {
            if (ValidateFile(filePath))
                return Task.CompletedTask;

            throw new CertificateValidationException("File " + filePath + "didn't check out");
        }

        /// <summary>
        /// Ensures that calvelix issued the given file
        /// </summary>
        /// <param name="filePath">File to validate</param>
        /// <returns>True if trusted</returns>
        public bool ValidateFile(string filePath)
        {
            X509Certificate certificate;

            try
            {
                certificate = X509Certificate.CreateFromSignedFile(filePath);

                // The embedded certificate says nothing about the content: Windows checks the
                // signature over the file and its chain.
                if (new ExtendedValidationCertificateValidator().GetSignatureVerificationStatus(filePath) != SignatureVerificationResult.Success)
                    return false;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed trying to create certificate from signed file: " + (filePath ?? "null") +
                                ", treating it untrusted");

                return false;
            }

            return IsValid(certificate);
        }

        /// <summary>
        /// Ensures that calvelix issued the given certificate
        /// </summary>
        /// <param name="certificate">Certificate to validate</param>
        /// <returns>True if trusted</returns>
        public bool IsValid(X509Certificate certificate)
        {
            Logger.Info("Beginning to Validate certificate");

            if (certificate == null)
                return false;

            try
            {
                var signerCertificate = new X509Certificate2(certificate);
                var isRelease = signerCertificate.Thumbprint.Contains(_release.Thumbprint, StringComparison.OrdinalIgnoreCase);

                // Ensure that we are in the list of accepted certificates
                var result =
                    (isRelease || signerCertificate.Thumbprint.Contains(_debug.Thumbprint, StringComparison.OrdinalIgnoreCase)) &&
                    (signerCertificate.Subject.Contains("CN=Calvelix Ltd.", StringComparison.OrdinalIgnoreCase) &&
                     signerCertificate.Subject.Contains("OU=Calvelix Ltd.", StringComparison.OrdinalIgnoreCase)) &&
                    (signerCertificate.SerialNumber.Contains(_release.SerialNumber, StringComparison.OrdinalIgnoreCase) || signerCertificate.SerialNumber.Contains(_debug.SerialNumber, StringComparison.OrdinalIgnoreCase)) &&
                    signerCertificate.NotAfter > DateTime.Now;

                Logger.Info($"Certificate validation result: {result}");
                return result;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to create x509 certificate from signed file");
                return false;
            }
        }
    }
}
