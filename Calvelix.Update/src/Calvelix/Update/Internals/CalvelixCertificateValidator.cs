/*
 * Checks whether a setup file's signing certificate is acceptable. It pulls the certificate from
 * the file's signature and passes only if chain verification succeeds, the subject contains the
 * expected common name, the thumbprint and serial number each match one of two listed values, and
 * the certificate has not expired.
 */
using Calvelix.Update.Internals.Utility;
using System;
using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Update.Internals
{
    internal class CalvelixCertificateValidator : ICalvelixCertificateValidator
    {
        public bool IsValidCalvelixCodeSigningEvCertificate(string setupFile)
        {
            try
            {
                var x509 = new X509Certificate2(X509Certificate.CreateFromSignedFile(setupFile));
                var isValidSmartscreenCerificate =
                    x509.Verify() &&
                    x509.Subject.Contains("CN=Calvelix B.V.") &&
                    (x509.Thumbprint.EqualsIgnoringCase("40de437723e058e41c6bf9878f9df56f107754e6") || x509.Thumbprint.EqualsIgnoringCase("1d4dc49c6db70524db645b7bea3c30767fbd64b6")) &&
                    (x509.SerialNumber.EqualsIgnoringCase("7C3DB25748949CFC8DD57D82") || x509.SerialNumber.EqualsIgnoringCase("0d6b55f42eba5fb8338de1c8")) &&
                    x509.NotAfter > DateTime.Now;
                return isValidSmartscreenCerificate;
            }
            catch
            {
                // Any exception, such as an unsigned or unreadable file, returns false instead of
                // propagating.
                return false;
            }
        }
    }
}
