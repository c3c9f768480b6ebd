using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;

namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Events;

/// <summary>
/// Publish when webcam protection feature installation is ready
/// </summary>
public class WebcamProtectionInstallationFinished
{
    /// <summary>
    /// Webcam protection status on installation status
    /// </summary>
    public WebcamProtectionStatus Status { get; set; }
    
    /// <summary>
    /// Specific reason when webcam protection installations fails, default none
    /// </summary>
    public WebcamProtectionInstallationFailureReason FailureReason { get; set; }
    
    /// <summary>
    /// Antivirus products installed in the device
    /// </summary>
    public AntivirusProduct[] OtherAntivirusProducts { get; set; }
    
    /// <summary>
    /// Processes that currently use the webcam
    /// </summary>
    public ProcessWebcamUsage[] ProcessesUsingWebcam { get; set; }
    
    /// <summary>
    /// Boolean informing if device has at least one webcam available and connected.
    /// </summary>
    public bool HasWebcamDevices { get; set; }
}
