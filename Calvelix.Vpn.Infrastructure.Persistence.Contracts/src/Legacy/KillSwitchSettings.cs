/*
 * Mutable flag holder. Unlike the records here, it compares by reference, and unset properties
 * keep their default values.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;

public class KillSwitchSettings
{
    public bool IsKillSwitchEnabled { get; set; }

    public bool IsStrictKillSwitchEnabled { get; set; }

    public bool IsIpRotatorEnabled { get; set; }

    public KillSwitchOptions KillSwitchOption { get; set; }
}
