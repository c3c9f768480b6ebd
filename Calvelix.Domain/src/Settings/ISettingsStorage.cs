/*
 * Declares the central async store for app settings and user state. It covers window placement,
 * locations and favourites, split tunnelling, tokens and user data, experiments, antivirus and
 * payment flags, and counters. Writes are Save, Increase, Add, Remove, Delete and Clear methods
 * returning Task; reads are Get methods. Optional values such as the preferred location, auth
 * token and user come back as Option<T>, so absence is something to match on rather than null.
 * Some members are repeated in ISplitTunnelingStorage and IAutoConnectStorage.
 */
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Payment;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Wireguard;
using Calvelix.Utilities.Functional;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.Settings.Locations;

namespace Calvelix.Domain.Settings
{
    public interface ISettingsStorage
    {
        Task SaveDarkMode(bool isDarkMode);
        Task SaveOsAutoStart(bool osAutoStart);
        Task SaveSendCrashReports(bool sendCrashReports);
        Task SaveVpnProtocol(VpnProtocol vpnProtocol);
        Task SaveStartMinimized(bool startMinimized);
        Task SaveKillSwitchNotificationsEnabled(bool killSwitchNotificationsEnabled);
        Task SaveIsWindowMaximized(bool isWindowMaximized);
        /// <summary>
        /// Width and height, and x and y below, are doubles; GetInitialWindowSize and
        /// GetInitialWindowPosition read both pairs back as Coordinates.
        /// </summary>
        Task SaveWindowSize(double width, double height);
        Task SaveWindowPosition(double x, double y);
        Task SavePreferredLocation(Location preferredLocation);
        /// <summary>
        /// Trusted networks are added and removed one SSID string at a time, and GetTrustedNetworks
        /// reads them back as a List&lt;string&gt;.
        /// </summary>
        Task AddToTrustedNetworks(string ssid);
        Task RemoveFromTrustedNetworks(string ssid);
        Task SaveCleanWeb(bool cleanWebEnabled);
        Task SaveLastLocation(Location lastLocation);

        /// <summary>
        /// isCity defaults to true here and in the single-id DeleteFavoriteLocation, so a call that
        /// omits it passes true.
        /// </summary>
        Task SaveFavoriteLocation(Guid id, bool isCity = true);
        /// <summary>
        /// This overload takes a list of Guids and no isCity flag, while the next one takes a
        /// single Guid.
        /// </summary>
        Task DeleteFavoriteLocation(List<Guid> ids);
        Task DeleteFavoriteLocation(Guid id, bool isCity = true);

        /// <summary>
        /// GetFeedbackEntries returns a list of the same FeedbackEntry element type.
        /// </summary>
        Task SaveFeedbackEntries(List<FeedbackEntry> delays);
        Task SaveAppSplitTunnelingEnabled(bool splitTunnelingEnabled);
        Task SaveReverseAppSplitTunnelingEnabled(bool splitTunnelingEnabled);
        Task SaveIpSplitTunnelingEnabled(bool ipSplitTunnelingEnabled);
        Task SaveSplitTunnelingApps(List<UserApplication> applications);
        Task SaveReverseSplitTunnelingApps(List<UserApplication> applications);
        Task SaveSplitTunnelingWebsites(List<string> domains);
        /// <summary>
        /// The token is saved as a plain string but read back through GetAuthToken as
        /// Option&lt;string&gt;.
        /// </summary>
        Task SaveAuthToken(string authToken);
        Task SaveUser(User user);
        Task SaveCultureName(string culture);
        Task SaveExperiments(List<Experiment> experiments);
        Task SaveUpdateAvailable(bool isAvailable);
        Task SaveOptimalLocationType(OptimalLocationType optimalLocationType);
        /// <summary>
        /// Takes no value; GetUpdateLevel returns the level as an int.
        /// </summary>
        Task GenerateNewUpdateLevel();
        Task SaveTrayPopUpSettings(TrayPopUpSettings trayPopUpSettings);
        Task SaveManualLocation(ManualLocation manualLocation);
        Task SaveWireguardKeyPair(KeyPair pair);
        /// <summary>
        /// Unlike the other Increase methods, this one returns Task&lt;int&gt;, giving callers an
        /// int result; ResetRatingDisplayCounter takes no arguments.
        /// </summary>
        Task<int> IncreaseRatingDisplayCounter();
        Task ResetRatingDisplayCounter();
        /// <summary>
        /// These counters take no argument, and in this interface only the connection count has a
        /// matching getter, GetTotalConnectionCount.
        /// </summary>
        Task IncreaseTotalConnectionCount();
        Task IncreaseTotalDisconnectCount();
        Task IncreaseTotalSessionsCount();
        Task<int> GetTotalConnectionCount();
        Task IncreaseTimesReferralLinkCopied();
        Task IncreaseTimesTicketsSent();
        Task SaveIsLanguagesRemovalShown(bool isShown);

        /// <summary>
        /// This, SaveWasThreatsRemainingShown and SaveIsLocationSwitchWarningDisabled take no
        /// value, so the stored flag cannot be set back through them; their getters return bool.
        /// </summary>
        Task SaveWasKillSwitchExplained();
        Task SaveIsIpRotatorEnabled(bool isIpRotatorEnabled);
        Task SaveIsIpRotatorInfoShown(bool isIpRotatorInfoShown);
        Task SaveLastPaymentNotification(PaymentNotification paymentNotification);
        Task SaveWasThreatsRemainingShown();
        Task SaveWasNotifiedAntivirusUpdateNeeded(bool value);
        Task SaveAntivirusReminder(AntivirusReminder antivirusReminder);
        Task SaveWasNotifiedAboutRemainingAntivirusProductLeftovers(bool value);
        Task SaveWasNotifiedAboutFailedWebcamProtectionInstallation(bool value);
        /// <summary>
        /// The time is saved as DateTime but read back through GetAntivirusSetupFinishedAtTime as a
        /// nullable DateTime?, so callers must handle null.
        /// </summary>
        Task SaveAntivirusSetupFinishedAtTime(DateTime value);
        Task SaveIsUnsecureNetworkWarningEnabled(bool isUnsecureNetworkWarningEnabled);
        Task SaveRecentLocations(List<Location> locations);
        Task SaveIsLocationSwitchWarningDisabled();
        Task SaveAutoConnectLocation(Location autoConnectLocation);

        /// <summary>
        /// The Clear methods take no arguments; the renew token is otherwise read only through
        /// GetRenewTokenForSyncPurposes as Option&lt;string&gt;.
        /// </summary>
        Task ClearRecentLocations();
        Task ClearUserData();
        Task ClearRenewToken();

        Task<List<Location>> GetRecentLocations();
        Task<bool> GetIsDarkMode();
        Task<List<FavoriteLocationMetadata>> GetFavoriteLocations();
        Task<VpnProtocol> GetVpnProtocol();
        Task<bool> GetStartMinimized();
        Task<bool> GetIsKillSwitchNotificationsEnabled();
        Task<bool> GetIsWindowMaximized();
        Task<bool> GetIsStatusNotificationsEnabledLegacy();
        Task<Coordinates> GetInitialWindowSize();
        Task<Coordinates> GetInitialWindowPosition();
        Task<bool> GetOsAutoStart();
        Task<bool> GetSendCrashReports();
        /// <summary>
        /// Returns a plain Location, while GetPreferredLocation and GetLastOptimalLocation below
        /// wrap theirs in Option.
        /// </summary>
        Task<Location> GetAutoConnectLocation();
        Task<bool> GetAutoConnectEnabled();
        Task<Option<Location>> GetPreferredLocation();
        Task<Option<Location>> GetLastOptimalLocation();
        Task<Option<string>> GetAuthToken();
        Task<Option<string>> GetRenewTokenForSyncPurposes();
        Task<Option<User>> GetUser();
        Task<List<string>> GetTrustedNetworks();
        Task<bool> GetCleanWeb();
        Task<bool> GetAppSplitTunnelingEnabled();
        Task<bool> GetReverseAppSplitTunnelingEnabled();
        Task<bool> GetIpSplitTunnelingEnabled();
        Task<List<UserApplication>> GetSplitTunnelingApplications();
        Task<List<UserApplication>> GetReverseSplitTunnelingApplications();
        Task<List<string>> GetSplitTunnelingWebsites();
        Task<List<FeedbackEntry>> GetFeedbackEntries();
        Task<string> GetCultureName();
        Task<bool> GetUpdateAvailable();
        Task<Location> GetLastLocation();
        Task<bool> GetWasKillSwitchExplained();
        Task<OptimalLocationType> GetOptimalLocationType();
        Task<int> GetUpdateLevel();
        Task<TrayPopUpSettings> GetTrayPopUpSettings();
        /// <summary>
        /// Manual locations are saved one ManualLocation at a time but read back as a list.
        /// </summary>
        Task<List<ManualLocation>> GetManualLocations();
        Task<KeyPair> GetWireguardKeyPair();
        Task<bool> GetIsIpRotatorEnabled();
        Task<bool> GetIsIpRotatorInfoShown();
        Task<bool> GetWasNotifiedAntivirusUpdateNeeded();
        Task<bool> GetWasThreatsRemainingShown();
        Task<PaymentNotification> GetLastPaymentNotification();
        Task<Option<AntivirusReminder>> GetAntivirusReminder();
        Task<bool> GetWasNotifiedAboutRemainingAntivirusProductLeftovers();
        Task<bool> GetWasNotifiedAboutFailedWebcamProtectionInstallation();
        Task<DateTime?> GetAntivirusSetupFinishedAtTime();
        Task<bool> GetIsUnsecureNetworkWarningEnabled();

        Task SaveKillSwitchOption(KillSwitchOptions killSwitchOption);
        Task<bool> GetIsBetaMultiHopShowed();
        Task SaveIsBetaMultiHopShown(bool isBetaMultiHopShown);
        Task<bool> GetIsLocationSwitchWarningDisabled();
        /// <summary>
        /// The update dialog time is saved and read as a non-nullable DateTime, unlike the
        /// antivirus setup time.
        /// </summary>
        Task SaveUpdateDialogShownTime(DateTime latestUpdateDialogShownDate);
        Task<DateTime> GetUpdateDialogShownTime();

        Task InvokeInitialChangedEvents();
        Task<List<Experiment>> GetExperiments();
    }
}
