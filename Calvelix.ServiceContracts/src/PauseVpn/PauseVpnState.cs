namespace Calvelix.ServiceContracts.PauseVpn;

/// <summary>
///     Sent when Pause Vpn service state is changed.
/// </summary>
/// <param name="State">The current state of the Pause VPN service: <see cref="PauseStates" />.</param>
public record PauseVpnState(PauseStates State);

/// <summary>
/// Declared order fixes the values: Disabled is 0, so a default PauseStates (before any pause
/// event) is Disabled, not paused.
/// </summary>
public enum PauseStates
{
    Disabled,
    Paused,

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
