/*
 * Records a single analytics event through the injected logger whenever the setup flow reports
 * that an earlier ACS support problem has been resolved.
 */
using Calvelix.Utilities.Windows.Analytics;

namespace TelleRen.Setup.Analytics;

public class AcsSupportAnalytics: IAcsSupportAnalytics
{
    private readonly IAnalyticsLogger _analyticsLogger;

    public AcsSupportAnalytics(IAnalyticsLogger analyticsLogger)
    {
        _analyticsLogger = analyticsLogger;
    }

    public void SendAcsSupportResolved()
    {
        _analyticsLogger.Event("Av_Setup_AcsSupportResolved");
    }
}
