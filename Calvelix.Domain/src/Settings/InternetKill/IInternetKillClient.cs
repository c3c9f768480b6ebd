namespace Calvelix.Domain.Settings.InternetKill;

/// <summary>
/// KillSwitch and InternetKill are separate switches, each with its own event and its own methods.
/// </summary>
public interface IInternetKillClient
{
    /// <summary>
    /// Even fired when KillSwitch is enabled or disabled.
    /// </summary>
    public event EventHandler<bool> OnKillSwitchChanged;

    /// <summary>
    /// Even fired when InternetKill is enabled or disabled.
    /// </summary>
    public event EventHandler<bool> OnInternetKillChanged;

    /// <summary>
    /// Event fired when InternetKill toggle had failed.
    /// </summary>
    public event EventHandler<EventArgs> OnInternetKillToggleFailed;

    /// <summary>
    /// Event fired when the KillSwitch option changes between strict and soft.
    /// </summary>
    public event EventHandler<bool> OnKillSwitchOptionChanged;

    /// <summary>
    /// Enable KillSwitch.
    /// </summary>
    Task EnableKillSwitch();

    /// <summary>
    /// Disable KillSwitch.
    /// </summary>
    Task DisableKillSwitch();

    /// <summary>
    /// Get if the KillSwitch is enabled.
    /// </summary>
    Task<bool> IsKillSwitchEnabledAsync();

    /// <summary>
    /// Returns if the InternetKill is currently enabled.
    /// </summary>
    Task<bool> IsInternetKillEnabledAsync();

    /// <summary>
    /// Enable instantly cut off network traffic outside the VPN tunnel for any program on the client device.
    /// </summary>
    /// <exception cref="KillSwitchFiltersException"/>.
    Task EnableInternetKillAsync();

    /// <summary>
    /// Disable instantly cut off network traffic outside the VPN tunnel for any program on the client device.
    /// </summary>
    /// <exception cref="KillSwitchFiltersException"/>.
    Task DisableInternetKillAsync();

    /// <summary>
    /// Enable strict mode for the KillSwitch. This setting allows the infrastructure sub-service to remain online when
    /// the VPN is disconnected, which blocks all internet access until a VPN connection is re-initialized.
    /// Either a dedicated reconnect or a replacement connection that is established to help with network issues.
    /// </summary>  
    Task SetStrictKillSwitch();

    /// <summary>
    /// Turns off strict mode for the KillSwitch.
    /// </summary>   
    Task SetSoftKillSwitch();
    /// <summary>
    /// Reports whether strict mode is on, as opposed to soft mode.
    /// </summary>
    Task<bool> IsStrictKillSwitchEnabledAsync();
}
