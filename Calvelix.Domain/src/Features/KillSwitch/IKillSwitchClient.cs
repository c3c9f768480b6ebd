/*
 * Declares control of the kill switch and internet kill, with change events. The query methods
 * return Result<bool>, so a failed query can be told apart from a false answer.
 */
using FluentResults;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;

namespace Calvelix.Domain.Features.KillSwitch;

public interface IKillSwitchClient
{
    event EventHandler<bool> OnInternetKillChanged;
    event EventHandler<EventArgs> OnInternetKillToggleFailed;
    event EventHandler<bool> OnKillSwitchChanged;
    event EventHandler<bool> OnKillSwitchOptionChanged;
    Task EnableKillSwitch();
    Task DisableKillSwitch();
    Task<Result<bool>> IsKillSwitchEnabledAsync();
    Task<Result<bool>> IsInternetKillEnabledAsync();
    /// <summary>
    /// Enabling internet kill needs the current VpnProtocol; disabling it does not.
    /// </summary>
    Task EnableInternetKillAsync(VpnProtocol currentProtocol);
    Task DisableInternetKillAsync();
    Task SetStrictKillSwitch();
    Task SetSoftKillSwitch();
    Task<Result<bool>> IsStrictKillSwitchEnabledAsync();
}
