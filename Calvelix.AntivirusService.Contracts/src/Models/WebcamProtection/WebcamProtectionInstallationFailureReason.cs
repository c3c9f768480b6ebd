/*
 * Installation failure reasons numbered from zero: None is 0, Unknown is 1, then
 * UnsupportedArchitecture 2 through WebcamIsBeingUsed 5.
 */
namespace Calvelix.AntivirusService.Contracts.Models.WebcamProtection
{
    public enum WebcamProtectionInstallationFailureReason
    {
        None = 0,
        Unknown = 1,
        UnsupportedArchitecture,
        UnsupportedOsVersion,
        OtherAntivirusProductsDetected,
        WebcamIsBeingUsed,
    }
}
