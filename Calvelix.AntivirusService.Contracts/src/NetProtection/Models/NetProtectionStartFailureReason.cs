/*
 * Reasons a start can fail; EngineError is 0 and so also the default.
 */
namespace Calvelix.AntivirusService.Contracts.NetProtection.Models;

public enum NetProtectionStartFailureReason {
    EngineError,
    EngineConnection,
    ExpiredSubscription,
    RootCertNotApproved,
    FullLicenseRequired
}
