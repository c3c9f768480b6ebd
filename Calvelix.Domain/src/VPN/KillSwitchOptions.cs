/*
 * Kill switch modes; Soft is 0 and therefore the default value.
 */
namespace Calvelix.Domain.VPN;

public enum KillSwitchOptions
{
    Soft,
    Strict
}
