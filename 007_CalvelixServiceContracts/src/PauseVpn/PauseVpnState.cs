namespace Calvelix.ServiceContracts.PauseVpn;

/// <summary>
///     Sent when Pause Vpn service state is changed.
/// </summary>
/// <param name="State">The current state of the Pause VPN service: <see cref="PauseStates" />.</param>
public record PauseVpnState(PauseStates State);

/// <summary>
/// Declared order fixes the values: Paused is 0, so a default PauseStates is Paused, not
/// NoStateAvailable.
/// </summary>
public enum PauseStates
{
    Paused,
    Disabled,

    /// <summary>
    ///     Only possible value for State property before any VPN events are published.
    ///     Do not use any other value for anything.
    /// </summary>
    NoStateAvailable,
    Disabling,
    PreResuming,
    Resuming,
    Pausing
}
