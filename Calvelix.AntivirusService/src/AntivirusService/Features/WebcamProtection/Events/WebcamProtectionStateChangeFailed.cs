using Calvelix.AntivirusService.Features.WebcamProtection.Protectors.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events;

/// <summary>
/// A start, stop or reconnect of webcam protection failed; IsOnNow is the unchanged state.
/// </summary>
public class WebcamProtectionStateChangeFailed : IEvent
{
    public WebcamProtectionStateChangeFailed(bool isOnNow, StatusUpdateResult reason)
    {
        IsOnNow = isOnNow;
        Reason = reason;
    }

    public bool IsOnNow { get; }

    public StatusUpdateResult Reason { get; }
}
