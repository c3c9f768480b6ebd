/*
 * Declares kill switch on/off and strict settings, a per-protocol internet kill with a synchronous
 * disable, and state checks.
 */
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.KillSwitch
{
    public interface IKillSwitch
    {
        Task SetKillSwitch(bool isEnabled);

        void DisableInternetKill();

        Task EnableInternetKill(VpnProtocol protocol);

        /// <summary>
        /// An overload that takes the protocol as a raw int, the same type GetLastUsedVpnProtocol
        /// returns.
        /// </summary>
        Task EnableInternetKill(int protocol);

        Task<bool> IsKillSwitchEnabled();

        bool IsInternetKillEnabled();

        Task<bool> IsStrictKillSwitchEnabled();

        Task SetStrictKillSwitch(bool isStrict);

        Task<int> GetLastUsedVpnProtocol();
    }
}
