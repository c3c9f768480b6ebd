namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Events;

/// <summary>
/// Define event that is Publish when the Webcam Protection feature is enabled
/// </summary>
public class WebcamProtectionFeatureEnabled { }
