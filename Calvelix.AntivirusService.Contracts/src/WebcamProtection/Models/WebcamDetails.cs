namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Models;

/// <summary>
/// Contract to define the details about webcam protection.
/// </summary>
public class WebcamDetails
{
    /// <summary>
    /// Boolean informing if device has at least one webcam available and connected.
    /// </summary>
    public bool HasWebcamDevices { get; set; }
}
