/*
 * Plain container for the kill-switch flags, the IP-rotator flag and the chosen kill-switch
 * option.
 */
using Calvelix.Domain.VPN;

namespace Calvelix.Service.Persistence
{
    public class KillSwitchSettings
    {
        public bool IsKillSwitchEnabled { get; set; }
        public bool IsStrictKillSwitchEnabled { get; set; }
        public bool IsIpRotatorEnabled { get; set; }
        public KillSwitchOptions KillSwitchOption { get; set; }
    }
}
