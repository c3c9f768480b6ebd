/*
 * The reasons a setup can run: install, repair or voucher claim.
 */
namespace TelleRen.Core.Contracts.Setup;

public enum SetupReason
{
    Install,
    Repair,
    VoucherClaim
}
