/*
 * Writes the app version given at construction and the current UI language into the session record
 * when a session starts.
 */
using System.Globalization;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Domain.Analytics.Sessions.Events;

namespace Calvelix.Infrastructure.Analytics.Sessions;

public class AppAnalyticsTracker : AnalyticsTracker
{
    private readonly string _appVersion;

    public AppAnalyticsTracker(IAnalyticsDataStorage analyticsStorage, ISessionAnalyticsTracker sessionAnalyticsTracker, string appVersion) :
        base(analyticsStorage, sessionAnalyticsTracker)
    {
        _appVersion = appVersion;
    }

    protected override void HandleSessionStart(AnalyticsSessionStarted message)
    {
        UpdateSessionAnalytics(a =>
        {
            a.Version = _appVersion;
            // Gives a two-letter code such as "en", taken from the UI culture of the thread that
            // handles the event.
            a.Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        });
    }
}
