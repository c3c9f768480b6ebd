/*
 * Reasons engine initialization failed; None is the zero default.
 */
namespace Calvelix.AntivirusService.Contracts.Models
{
    public enum EngineInitializationFailureReason
    {
        None = 0,
        LicenseExpired,
        Unknown
    }
}
