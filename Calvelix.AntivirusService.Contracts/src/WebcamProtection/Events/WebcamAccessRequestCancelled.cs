namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Events;

/// <summary>
/// Used to notify when the request to access the webcam had been canceled by the app
/// </summary>
public class WebcamAccessRequestCancelled
{
}
