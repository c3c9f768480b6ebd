/*
 * Takes a snapshot of the user's feature settings at the start of an analytics session.
 * HandleSessionStart awaits the user settings, the kill-switch state and the web content blocker
 * state one after another. It then stores them in a single UpdateSessionAnalytics call for the
 * started session's id. App and address counts come from the stored lists, but only while the
 * matching split-tunneling mode is switched on.
 */
using Calvelix.Domain.Features.KillSwitch;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Vpn.VpnSessionStatistics.Messages;
using System.Threading.Tasks;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class InitialSettingsTracker : AnalyticsTracker
{
    private readonly IUserSettingsStorage _userSettingsStorage;
    private readonly IKillSwitchClient _killSwitchClient;
    private readonly IWebContentBlockerHubClient _webContentBlockerHubClient;

    public InitialSettingsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionTracker,
        IUserSettingsStorage userSettingsStorage,
        IKillSwitchClient killSwitchClient,
        IWebContentBlockerHubClient webContentBlockerHubClient)
        : base(vpnStatisticsRepository, sessionTracker)
    {
        _userSettingsStorage = userSettingsStorage;
        _killSwitchClient = killSwitchClient;
        _webContentBlockerHubClient = webContentBlockerHubClient;
    }

    protected override async Task HandleSessionStart(AnalyticsSessionStarted message)
    {
        var userSettings = await _userSettingsStorage.GetUserSettings();
        // The NoBorders flag is taken from RestrictionModeCheckEnabled.
        var isNoBordersEnabled = userSettings.RestrictionModeCheckEnabled;
        var isCleanWebEnabled = userSettings.CleanWebEnabled;
        var isKillSwitchEnabledResult = await _killSwitchClient.IsKillSwitchEnabledAsync();
        var webContentBlockerState = await _webContentBlockerHubClient.GetWebContentBlockerState();

        await UpdateSessionAnalytics(message.SessionId, a =>
        {
            a.IsNoBordersEnabled = isNoBordersEnabled;
            a.IsCleanWebEnabled = isCleanWebEnabled;
            a.IsKillSwitchEnabled = isKillSwitchEnabledResult.ValueOrDefault;
            a.BypassAppCount = GetBypassedAppsCount(userSettings);
            a.RouteAppCount = GetRoutedAppsCount(userSettings);
            a.BypassAddressCount = GetBypassedAddressesCount(userSettings);
            // If the blocker state holds no value, the null-conditional leaves
            // IsWebContentBlockerEnabled null instead of false.
            a.IsWebContentBlockerEnabled = webContentBlockerState.ValueOrDefault?.IsEnabled;
        });
    }

    /// <summary>
    /// Returns the list size only while the mode flag is on: SplitTunneling off with five listed
    /// applications gives 0, and on gives 5.
    /// </summary>
    private static int GetBypassedAppsCount(UserSettings settings) => settings.SplitTunneling ? settings.Applications.Count : 0;

    private static int GetRoutedAppsCount(UserSettings settings) => settings.ReverseAppSplitTunnelingEnabled ? settings.ReverseApplications.Count : 0;

    /// <summary>
    /// Bypassed addresses are counted from Websites and gated by IpSplitTunneling.
    /// </summary>
    private static int GetBypassedAddressesCount(UserSettings settings) => settings.IpSplitTunneling ? settings.Websites.Count : 0;
}
