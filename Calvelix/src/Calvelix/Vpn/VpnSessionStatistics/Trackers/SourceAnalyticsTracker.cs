/*
 * Fills the location and network fields of a session's analytics when the session starts.
 * HandleSessionStart reads the stored external user data and keeps it only if it exists and passes
 * the validity check against UnsecuredExternalUserDataValidityPeriod. Otherwise it substitutes a
 * model whose fields are all null and whose IsRestricted is false. The chosen values are then
 * copied into the analytics for message.SessionId.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using Calvelix.Vpn.VpnSessionStatistics.Messages;
using Calvelix.Vpn.VpnSessionStatistics.Options;
using Calvelix.VPN.ExternalUserData.Mappers;
using Calvelix.VPN.ExternalUserData.Models;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class SourceAnalyticsTracker : AnalyticsTracker
{
    private readonly IUnsecuredExternalUserDataRepository _unsecuredExternalUserDataRepository;
    private readonly ITimeProvider _timeProvider;
    private readonly SessionAnalyticsOptions _options;

    public SourceAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        IUnsecuredExternalUserDataRepository unsecuredExternalUserDataRepository,
        ITimeProvider timeProvider,
        SessionAnalyticsOptions options)
        : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _unsecuredExternalUserDataRepository = unsecuredExternalUserDataRepository;
        _timeProvider = timeProvider;
        _options = options;
    }

    protected override async Task HandleSessionStart(AnalyticsSessionStarted message)
    {
        var data = await GetUnsecuredExternalUserData();

        // Country from the model is not copied; only the country code, region, city, ISP and
        // restriction flag are written.
        await UpdateSessionAnalytics(message.SessionId, analytics =>
        {
            analytics.CountryCode = data.CountryCode;
            analytics.CountryRegion = data.Region;
            analytics.City = data.City;
            analytics.Isp = data.Isp;
            analytics.IsRestricted = data.IsRestricted;
        });
    }

    private async Task<UnsecuredExternalUserDataModel> GetUnsecuredExternalUserData()
    {
        var unsecuredExternalUserData = await _unsecuredExternalUserDataRepository.GetUnsecuredExternalUserData();
        
        // A missing record and a record that fails the validity check both fall through to the
        // defaults, so HandleSessionStart never receives null.
        if (unsecuredExternalUserData != null && IsDataValid(unsecuredExternalUserData.LastUpdateDate))
        {
            return UnsecuredExternalUserDataModelMapper.Map(unsecuredExternalUserData);
        }

        return GetDefaultUnsecuredExternalUserData();
    }
    
    /// <summary>
    /// Returns the negation of Time.IsIntervalPassed for the last update time and the validity
    /// period, so the data is used only while that check reports the period as not passed.
    /// </summary>
    private bool IsDataValid(DateTime lastUpdatedDateTime)
    {
        return Time.IsIntervalPassed(
            _timeProvider, lastUpdatedDateTime,
            _options.UnsecuredExternalUserDataValidityPeriod) == false;
    }

    /// <summary>
    /// Gives the session null location fields and a restriction flag of false.
    /// </summary>
    private static UnsecuredExternalUserDataModel GetDefaultUnsecuredExternalUserData()
    {
        return new UnsecuredExternalUserDataModel
        {
            Isp = null,
            IsRestricted = false,
            CountryCode = null,
            City = null,
            Region = null,
            Country = null,
        };
    }
}
