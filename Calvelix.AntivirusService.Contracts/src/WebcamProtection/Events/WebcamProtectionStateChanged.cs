namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Events;

/// <summary>
/// Publish when webcam protection feature state changed.
/// </summary>
public class WebcamProtectionStateChanged
{
    /// <summary>
    /// Indicate that webcam protection is on or off.
    /// </summary>
    public bool IsOn { get; set; }
}
