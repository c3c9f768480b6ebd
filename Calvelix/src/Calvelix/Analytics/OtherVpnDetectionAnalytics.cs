/*
 * Mirrors the other-VPN detector into app-status analytics. Once SubscribeToEvents attaches a
 * lambda, each detector event sends OtherVpnDetected when another VPN is found and
 * OtherVpnDisconnected otherwise.
 */
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.VPN;
using Calvelix.Utilities;

namespace Calvelix.Analytics;

public class OtherVpnDetectionAnalytics
{
    private readonly IOtherVpnDetector _otherVpnDetector;
    private readonly IAnalyticsController _analyticsController;

    public OtherVpnDetectionAnalytics(IOtherVpnDetector otherVpnDetector,
        IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
        _otherVpnDetector = otherVpnDetector;
    }

    public void SubscribeToEvents()
    {
        // The lambda is anonymous, so it cannot be detached later, and each call adds another
        // subscription.
        _otherVpnDetector.OnOtherVpnDetected += (_, args) =>
        {
            SendOtherVpnDetectedAnalytics(args.IsVpnDetected);
        };
    }

    private void SendOtherVpnDetectedAnalytics(bool isVpnDetected)
    {
        // Every detector event yields exactly one analytics event, so repeated events with the
        // same flag are each reported.
        if (isVpnDetected)
        {
            _analyticsController.TriggerAppStatusEvent("OtherVpnDetected").Forget();
        }
        else
        {
            _analyticsController.TriggerAppStatusEvent("OtherVpnDisconnected").Forget();
        }
    }
}
