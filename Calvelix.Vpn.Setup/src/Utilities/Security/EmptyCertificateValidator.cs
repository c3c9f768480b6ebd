/*
 * Certificate validator that accepts everything: ValidateFile and Validate return true,
 * EnsureValid never throws, and each call logs a warning that validation is disabled, as does
 * construction.
 */
using System.Security.Cryptography.X509Certificates;
using NLog;
using Calvelix.LanguageExtensions;

namespace Calvelix.Utilities.Security
{
    public class EmptyCertificateValidator : ICertificateValidator
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public EmptyCertificateValidator()
        {
            Logger.Warn("Logger certificate validation DISABLED!");
        }

        /// <summary>
        /// The result is discarded; Validate always returns true, so there is nothing to throw.
        /// </summary>
        public void EnsureValid(string filePath)
        {
            Validate();
        }

        public bool ValidateFile(string filePath)
        {
            return Validate();
        }

        public bool Validate(X509Certificate certificate)
        {
            Validate();
            return true;
        }

        private static bool Validate()
        {
            Logger.Warn("Certificate validation is DISABLED!");
            return true;
        }
    }
}
