/*
 * Event carrying whether webcam protection is enabled, fixed when the event is constructed.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.FeaturesAvailability.Events;

public class WebcamProtectionFeatureStatusChanged : IEvent
{
    public WebcamProtectionFeatureStatusChanged(bool isEnabled)
    {
        IsEnabled = isEnabled;
    }

    public bool IsEnabled { get; }
}
