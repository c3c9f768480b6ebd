/*
 * None is 0 and Unknown is 1, so a default value reads None, not Unknown.
 */
namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Models;

public enum WebcamProtectionInstallationFailureReason {
    None,
    Unknown,
    UnsupportedArchitecture,
    UnsupportedOsVersion,
    OtherAntivirusProductsDetected,
    WebcamIsBeingUsed
}
