/*
 * Decides whether a signed file or a certificate belongs to the expected publisher. ValidateFile
 * first extracts the signer certificate and asks Windows to verify the file's signature, then
 * hands the certificate to Validate. Validate accepts it only when its thumbprint and its serial
 * number each match one of two fixed pairs, its subject contains two fixed substrings, and it has
 * not expired. EnsureValid turns a false result into CertificateValidationException, and any
 * exception inside the checks is logged and reported as false.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using NLog;
using Calvelix.LanguageExtensions;
using Calvelix.Utilities.Security.Exceptions;
using Calvelix.Utilities.Security.WinTrust.Enums;

namespace Calvelix.Utilities.Security
{
    public class CalvelixCertificateValidator : ICertificateValidator
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// These are the two accepted thumbprint and serial pairs; a certificate matching either
        /// one passes those checks.
        /// </summary>
        private readonly (string Thumbprint, string serialNumber) currentSerial = ("1F D3 E2 D7 33 27 22 30 FC B2 49 43 50 C2 68 8F 0B 7F 42 CE", "DB741B099AF644DCEE8282F37DBB60BF");
        private readonly (string Thumbprint, string serialNumber) upcomingSerial = ("8A AA 03 91 02 9E C6 A3 C2 79 A3 AE 92 0D E2 80 C3 B0 C9 F8", "0EBBD376EA23245E74F5A8D046A75D1F");


        public CalvelixCertificateValidator()
        {
        }

        public void EnsureValid(string filePath)
        {
            if (!ValidateFile(filePath))
            {
                throw new CertificateValidationException($"File [{filePath}] certificate is not valid");
            }
        }

        public bool ValidateFile(string filePath)
        {
            X509Certificate certificate;

            try
            {
                // This throws for an unsigned or unreadable file, and the catch below reports that
                // as false.
                certificate = X509Certificate.CreateFromSignedFile(filePath);

                // The embedded certificate says nothing about the content: Windows checks the
                // signature over the file and its chain.
                if (new ExtendedValidationCertificateValidator().GetSignatureVerificationStatus(filePath) != SignatureVerificationResult.Success)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"Cannot create certificate from signed file [{filePath ?? "NULL"}]");
                return false;
            }
            
            return Validate(certificate);
        }

        public bool Validate(X509Certificate certificate)
        {
            const string message = $"{nameof(CalvelixCertificateValidator)} calling to validate a certificate";
            Logger.Info(message);

            if (certificate is null)
            {
                return false;
            }

            try
            {
                X509Certificate2 cert = new X509Certificate2(certificate);
                // Spaces are stripped because the stored thumbprints are spaced while Thumbprint
                // is plain hex; upcomingCertificate is true when either thumbprint matches.
                bool currentCertificate = cert.Thumbprint.Contains(currentSerial.Thumbprint.Replace(" ", string.Empty), StringComparison.OrdinalIgnoreCase);
                bool upcomingCertificate = currentCertificate || cert.Thumbprint.Contains(upcomingSerial.Thumbprint.Replace(" ", string.Empty), StringComparison.OrdinalIgnoreCase);
                bool validSubject = cert.Subject.Contains("LorbeRel", StringComparison.OrdinalIgnoreCase) && cert.Subject.Contains("dravirel.com", StringComparison.OrdinalIgnoreCase);
                bool validSerialNumber = cert.SerialNumber.Contains(currentSerial.serialNumber, StringComparison.OrdinalIgnoreCase) || cert.SerialNumber.Contains(upcomingSerial.serialNumber, StringComparison.OrdinalIgnoreCase);

                bool isGenuine = upcomingCertificate && validSubject && validSerialNumber;
                // NotAfter is in local time, so it is compared with DateTime.Now; a certificate
                // past its end date fails even when everything else matches.
                bool isNotExpired = isGenuine && cert.NotAfter > DateTime.Now;

                Logger.Info($"Certificate validation yielded: {isGenuine && isNotExpired}");
                return isGenuine && isNotExpired;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Exception during cerificate validation");
                return false;
            }
        }
    }
}
