/*
 * Represents the outcome of resolving a threat as either success or one error reason. Both
 * constructors are private, so the three shared static instances are the only values other code
 * can obtain.
 */
using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.AntivirusService.Quarantine.Resolvers.Models
{
    public class ResolveResult
    {
        public static ResolveResult Success => _success;
        public static ResolveResult UnknownError => _unknownError;
        public static ResolveResult MissingDirectory => _missingDirectory;

        private static readonly ResolveResult _success = new ResolveResult();
        private static readonly ResolveResult _unknownError = new ResolveResult(ResolveError.UnknownError);
        private static readonly ResolveResult _missingDirectory = new ResolveResult(ResolveError.MissingDirectory);

        /// <summary>
        /// A success result leaves _error null, and a failure always sets it, so Error is null
        /// exactly when WasSuccess is true.
        /// </summary>
        private readonly bool _wasSuccess;
        private readonly ResolveError? _error;

        private ResolveResult()
        {
            _wasSuccess = true;
        }

        private ResolveResult(ResolveError error)
        {
            _wasSuccess = false;
            _error = error;
        }

        public bool WasSuccess => _wasSuccess;
        public ResolveError? Error => _error;
    }
}
