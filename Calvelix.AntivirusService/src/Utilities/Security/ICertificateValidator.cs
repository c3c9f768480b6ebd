using System.Security.Cryptography.X509Certificates;

namespace Calvelix.Utilities.Security
{
    /// <summary>
    /// Use EnsureValid where a failed check must stop the caller, and ValidateFile where the caller
    /// can continue.
    /// </summary>
    public interface ICertificateValidator
    {
        /// <summary>
        /// Verifies the signature of a file using the bound certificate;
        /// Throws if validation fails.
        /// </summary>
        void EnsureValid(string filePath);

        /// <summary>
        /// Verifies the signature of a file using the bound certificate;
        /// </summary>
        bool ValidateFile(string filePath);

        /// <summary>
        /// Checks a certificate object directly, with no file involved.
        /// </summary>
        bool Validate(X509Certificate certificate);
    }
}
