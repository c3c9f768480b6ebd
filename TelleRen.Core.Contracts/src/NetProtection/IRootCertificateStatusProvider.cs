/*
 * Asynchronously reports whether the root certificate has been approved.
 */
namespace TelleRen.Core.Contracts.NetProtection;

public interface IRootCertificateStatusProvider
{
    Task<bool> IsRootCertificateApproved();
}
