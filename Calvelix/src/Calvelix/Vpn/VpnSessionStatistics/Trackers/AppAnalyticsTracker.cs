/*
 * Records app-level context when a session starts: the app version, the two-letter language of the
 * current culture and how many whole hours have passed since the last app update. Culture and
 * update age are fetched asynchronously before the repository update starts, while the version is
 * read inside the mutation itself.
 */
using System.Threading.Tasks;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Persistence.Contracts.Application;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.AppVersion;
using Calvelix.Utilities.AppVersion.Mappers;
using Calvelix.Utilities.Timing;
using Calvelix.Vpn.VpnSessionStatistics.Messages;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class AppAnalyticsTracker : AnalyticsTracker
{
    private readonly IApplicationVersionDataRepository _applicationVersionRepository;
    private readonly IAppVersionProvider _appVersionProvider;
    private readonly ICultureController _cultureController;
    private readonly ITimeProvider _timeProvider;
    public AppAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        IApplicationVersionDataRepository applicationVersionRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        IAppVersionProvider appVersionProvider,
        ICultureController cultureController,
        ITimeProvider timeProvider) : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _applicationVersionRepository = applicationVersionRepository;
        _appVersionProvider = appVersionProvider;
        _cultureController = cultureController;
        _timeProvider = timeProvider;
    }
    
    /// <summary>
    /// Writes to the session id carried by the message rather than the shared tracker's current id,
    /// so this update does not depend on the tracker holding a session.
    /// </summary>
    protected override async Task HandleSessionStart(AnalyticsSessionStarted message)
    {
        var currentCulture = await _cultureController.GetCurrentCulture();
        var culture = currentCulture.TwoLetterISOLanguageName;
        var hoursSinceLastUpdate = await GetHoursSinceLastUpdate();

        await UpdateSessionAnalytics(message.SessionId, a =>
        {
            a.Version = _appVersionProvider.GetVersionInfo().Version.ToVersionString();
            a.Language = culture;
            a.DebugData = new DebugData
            {
                HoursSinceLastUpdate = hoursSinceLastUpdate
            };
        });
    }

    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Returns -1 both when no last update date is stored and when that date lies after the current
    /// UTC time; otherwise it returns the elapsed hours truncated toward zero.
    /// </summary>
    private async Task<int> GetHoursSinceLastUpdate()
    {
        var updateData = await _applicationVersionRepository.GetApplicationVersionData();
        var lastUpdateDate = updateData?.LastUpdateDate;
        
        if (!lastUpdateDate.HasValue)
        {
            _logger.Error("Error in fetching application version last update time");
            return -1;
        }
        
        // Example: a last update at 08:00 yesterday and a time of 10:30 today give 26.5 hours,
        // which is returned as 26. A date 20 minutes in the future gives about -0.33 hours, which
        // the check below turns into -1.
        var timeSpan = _timeProvider.NowUtc() - lastUpdateDate.Value;
        if (timeSpan.TotalHours < 0)
        {
            _logger.Error("Error in counting application version last update time");
            return -1;
        }

        return (int) timeSpan.TotalHours;
    }
}
