/*
 * Implements ICertificateValidator so that every check passes: all three public methods call one
 * helper that logs a warning and returns true, so no file or certificate is ever rejected.
 */
using System.Security.Cryptography.X509Certificates;
using NLog;

namespace Calvelix.Utilities.Security
{
    /// <summary>
    /// Certificate validator that returns true for any check done
    /// during debug. Should not be used for production.
    /// </summary>
    public class EmptyCertificateValidator : ICertificateValidator
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public EmptyCertificateValidator()
        {
            Logger.Warn("Using empty certificate validator assuming every checks out fine");
        }

        /// <summary>
        /// Discards the helper's result and never throws, so callers that rely on an exception to
        /// stop see none.
        /// </summary>
        public void EnsureValid(string filePath)
        {
            ReturnWarnToLogAndReturnValidResult();
        }

        public bool ValidateFile(string filePath)
        {
            return ReturnWarnToLogAndReturnValidResult();
        }

        public bool Validate(X509Certificate certificate)
        {
            return ReturnWarnToLogAndReturnValidResult();
        }

        /// <summary>
        /// Logs on every call, so each check leaves one warning entry.
        /// </summary>
        private static bool ReturnWarnToLogAndReturnValidResult()
        {
            Logger.Warn("EmptyCertificateValidator - would deem file VALID, should not be used in production!");
            return true;
        }
    }
}
