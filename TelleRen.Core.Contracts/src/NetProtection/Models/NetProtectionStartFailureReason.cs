/*
 * Reasons network protection can fail to start. These include the realtime reasons plus
 * certificate and license cases.
 */
namespace TelleRen.Core.Contracts.NetProtection.Models;

public enum NetProtectionStartFailureReason
{
    EngineError,
    EngineConnection,
    ExpiredSubscription,
    RootCertNotApproved,
    FullLicenseRequired
}
