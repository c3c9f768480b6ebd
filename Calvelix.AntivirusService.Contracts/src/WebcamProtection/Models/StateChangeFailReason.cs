/*
 * Reasons a state change can fail; Unknown is 0 and so also the default.
 */
namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Models;

public enum StateChangeFailReason {
    Unknown,
    FailedToStart,
    FailedToStop,
    ExpiredSubscription,
    VpnDriverNotInstalled,
    WebcamAccessNotGranted
}
