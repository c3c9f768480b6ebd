/*
 * Checks a downloaded setup in three steps: file length, then MD5 hash, then signing certificate.
 * A missing expected length or hash turns off that step, but the certificate check always runs.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Update.Internals
{
    public class SetupFileValidator : ISetupFileValidator
    {
        private readonly IFileCertificateValidator _fileCertificateValidator;

        public SetupFileValidator(IFileCertificateValidator fileCertificateValidator)
        {
            _fileCertificateValidator = fileCertificateValidator;
        }

        /// <summary>
        /// &amp;&amp; stops at the first failure, so the hash is not computed for a file of the
        /// wrong length, and the certificate is read only after both cheaper checks pass.
        /// </summary>
        public bool IsValid(string setupFile, int expectedLength, string expectedHash) =>
            IsSetupLengthValid(setupFile, expectedLength) &&
            IsSetupHashValid(setupFile, expectedHash) &&
            _fileCertificateValidator.IsFileSignedWithValidCertificate(setupFile);

        private static bool IsSetupLengthValid(string setupFilePath, int expectedLength)
        {
            // An expected length of 0 means the feed gave no length, and the check passes.
            if (expectedLength == 0)
            {
                return true;
            }

            FileInfo fileInfo = new FileInfo(setupFilePath);
            return expectedLength == fileInfo.Length;
        }

        private static bool IsSetupHashValid(string setupFilePath, string hash)
        {
            // A null or empty expected hash skips the hash check.
            if (string.IsNullOrEmpty(hash))
            {
                return true;
            }

            // Ordinal comparison, so the expected hash must be lowercase hex without separators to
            // match.
            return CalculateMd5(setupFilePath).Equals(hash, StringComparison.Ordinal);
        }

        private static string CalculateMd5(string filename)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(filename))
            {
                var hash = md5.ComputeHash(stream);
                // For example, bytes 0xAB, 0x01 become "AB-01", then "AB01", then "ab01".
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
