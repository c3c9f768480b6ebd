namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Events;

/// <summary>
/// Used to notify when the request to access the webcam had been approved
/// </summary>
public class WebcamAccessApproved
{
    /// <summary>
    /// Path of the executable file the request to access the webcam had been sent from
    /// </summary>
    public string? AppPath { get; set; }
}
