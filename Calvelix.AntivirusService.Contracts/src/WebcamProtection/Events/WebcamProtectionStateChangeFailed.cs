using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;

namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Events;

/// <summary>
/// Publish when webcam protection feature fails to change the state.
/// </summary>
public class WebcamProtectionStateChangeFailed
{
    /// <summary>
    /// Webcam protection desired state before the changes.
    /// </summary>
    public bool IsOnNow { get; set; }
    
    /// <summary>
    /// Specific reason why state change failed. 
    /// </summary>
    public StateChangeFailReason Reason { get; set; }
}
