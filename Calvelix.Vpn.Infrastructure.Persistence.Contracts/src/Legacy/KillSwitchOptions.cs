/*
 * Legacy kill switch modes; by default numbering, Soft is 0 and Strict is 1.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;

public enum KillSwitchOptions
{
    Soft,
    Strict
}
