namespace TelleRen.Settings.Messages;

/// <summary>
/// Asks the real-time protection toggle to flip its state (for example from the tray).
/// </summary>
public record ToggleRealtimeProtectionMessage
{
    public bool IsCalledFromTray { get; init; }
}
