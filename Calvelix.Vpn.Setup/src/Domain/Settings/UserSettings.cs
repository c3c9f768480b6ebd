/*
 * Holds per-user state as a flat set of private fields. Each field is exposed through a get/set
 * property that reads or writes it directly, with no validation, change notification or copying.
 * Defaults come from field initializers, which run on every construction: several flags start
 * true, most lists start empty, two locations start as separate OptimalLocation objects, and the
 * update level and two timestamps are computed at that moment. Reference-typed members without an
 * initializer, such as the tokens and the preferred location, stay null until assigned. List
 * properties hand out the stored list itself, so callers that add or remove items change these
 * settings in place.
 */
#region

using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Notifications;
using Calvelix.Domain.Payment;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Wireguard;
using Calvelix.Dynamic;

#endregion

namespace Calvelix.Domain.Settings
{
    public class UserSettings
    {
        #region Private Variables

        /// <summary>
        /// No initializer, so the device id and both tokens below read as null until a setter runs,
        /// and callers that read them first must handle null.
        /// </summary>
        private string deviceId;
        private string authenticationToken;
        private string renewToken;
        private User user;
        /// <summary>
        /// Both lists start empty rather than null. Favorites are kept as Guid values, not Location
        /// objects, unlike the recent list.
        /// </summary>
        private List<Location> recentLocations = new List<Location>();
        private List<Guid> favoriteLocations = new List<Guid>();
        /// <summary>
        /// Each of these two fields gets its own new OptimalLocation, so changing one object leaves
        /// the other alone, and no two UserSettings instances share them.
        /// </summary>
        private Location lastLocation = new OptimalLocation();
        private Location autoConnectLocation = new OptimalLocation();
        /// <summary>
        /// Unlike the two fields above, this one and lastOptimalLocation have no initializer and
        /// read as null until assigned.
        /// </summary>
        private Location preferredLocation;
        private bool autoConnectEnabled;
        private Location lastOptimalLocation;
        private List<FeedbackEntry> feedbackEntries = new List<FeedbackEntry>();
        /// <summary>
        /// Crash reports and OS auto start are on by default. A freshly constructed instance
        /// reports true for both before any setter is called.
        /// </summary>
        private bool sendCrashReports = true;
        private bool osAutoStart = true;
        private VpnProtocol vpnProtocolType;
        private bool startMinimized;
        private bool isWindowMaximized;
        private bool isStatusNotificationsOn = true;
        /// <summary>
        /// Default window size is 880 by 500 when nothing else has been stored.
        /// </summary>
        private Coordinates initialWindowSize = new Coordinates(880, 500);
        /// <summary>
        /// Both coordinates start as NaN. Since NaN == NaN is false, code that checks whether a
        /// position was ever stored must use double.IsNaN rather than an equality test.
        /// </summary>
        private Coordinates initialWindowPosition = new Coordinates(double.NaN, double.NaN);
        private List<string> trustedNetworks = new List<string>();
        /// <summary>
        /// The three split tunneling flags are independent fields. Nothing in this class ties a
        /// flag to the applications, reverse applications or websites lists, so a flag can be true
        /// while its list is empty, and the reverse.
        /// </summary>
        private bool splitTunneling;
        private bool reverseAppSplitTunnelingEnabled;
        private bool ipSplitTunneling;
        private List<UserApplication> applications = new List<UserApplication>();
        private List<UserApplication> reverseApplications = new List<UserApplication>();
        private List<string> websites = new List<string>();
        private bool cleanWebEnabled = false;
        /// <summary>
        /// Starts with four entries computed when the instance is constructed. Assigning a new list
        /// through AlternativeIps drops them, and the entries are never checked here.
        /// </summary>
        private List<string> alternativeIps = new List<string>
        {
            Deobfuscator.s(@"∫"),
            Deobfuscator.s(@"˚"),
            Deobfuscator.s(@"@"),
            Deobfuscator.s(@"&")
        };
        private bool restrictionModeCheckEnabled = true;
        private bool isUpdateAvailable;
        /// <summary>
        /// Starts as an empty string rather than null, as does userCountryIsoCode below.
        /// </summary>
        private string cultureName = "";
        private bool wasOnboarded;
        /// <summary>
        /// Left at default(DateTime), which is DateTime.MinValue, until a value is assigned.
        /// </summary>
        private DateTime timeOfFirstConnection;
        /// <summary>
        /// Fastest is the starting choice for how an optimal location is picked.
        /// </summary>
        private OptimalLocationType optimalLocationType = OptimalLocationType.Fastest;
        /// <summary>
        /// Random.Next(0, 100) has an exclusive upper bound, so the drawn value is in 0..99. For
        /// example it can be 0 or 99 but never 100. Each construction makes a new Random and draws
        /// again.
        /// </summary>
        private int userUpdateLevel = new Random().Next(0, 100);
        private bool isTransferedDataEnabled = true;
        /// <summary>
        /// These counters start at 0 and nothing in this class increments them.
        /// </summary>
        private int totalConnectionsCount;
        private List<Experiment> experimentsList = new List<Experiment>();
        private bool isDarkMode;
        private string userCountryIsoCode = string.Empty;
        private TrayPopUpSettings trayPopUpSettings = new TrayPopUpSettings();
        private List<ManualLocation> recentManualLocations = new List<ManualLocation>();
        private KeyPair wireguardKeyPair = new KeyPair(string.Empty, string.Empty);
        private int totalTimesReferralLinkCopied;
        private int totalTicketsSent;
        private bool isLocalNetworkEnabled = true;
        private bool isKillSwitchNotificationsEnabled = true;
        /// <summary>
        /// Defaults to the construction instant in UTC, so any later reading of the current time is
        /// at or after it.
        /// </summary>
        private DateTimeOffset reminderToConnectSnoozingEnd = DateTimeOffset.UtcNow;
        private bool isFirstScanDone;
        private ReminderToConnectState reminderToConnectState;
        /// <summary>
        /// Starts as a non-null AntivirusLicense object, so readers get an instance without a null
        /// check even before a license is stored.
        /// </summary>
        private AntivirusLicense antivirusLicense = new AntivirusLicense(0, string.Empty);
        private List<ScheduledScan> scheduledScans = new List<ScheduledScan>();
        private bool wasKillSwitchExplained;
        private bool isIpRotatorEnabled;
        private bool isIpRotatorInfoShown;
        private bool wasNotifiedAntivirusUpdateNeeded;
        private bool wasNotifiedAboutRemainingAntivirusProductLeftovers;
        private bool wasNotifiedAboutFailedWebcamProtectionInstallation;
        /// <summary>
        /// Nullable, and null until assigned, so readers must check HasValue before using the time.
        /// </summary>
        private DateTime? antivirusSetupFinishedAtTime;
        private RealtimeSnoozeOptions realtimeSnoozeReason;
        private bool wasThreatsRemainingShown;
        /// <summary>
        /// Starts with type None, stamped with the construction instant in UTC.
        /// </summary>
        private PaymentNotification lastPaymentNotification = new PaymentNotification(PaymentNotificationType.None, DateTimeOffset.UtcNow);
        /// <summary>
        /// No initializer: this field and maliciousNetworkDetectionSettings hold the default value
        /// of their types until assigned.
        /// </summary>
        private AntivirusReminder antivirusReminder;
        private KillSwitchOptions killSwitchOption;
        /// <summary>
        /// The unsecure network warning, local network access and kill switch notifications all
        /// start enabled.
        /// </summary>
        private bool isUnsecureNetworkWarningEnabled = true;
        private bool isMultiHopInitialized;
        private bool isBetaMultiHopShown;
        private bool isLanguagesRemovalShown;
        /// <summary>
        /// Starts as an empty list, not null.
        /// </summary>
        private List<Location> dedicatedIpLocations = new List<Location>();
        private bool isDedicatedIpInfoShown;
        private MaliciousNetworkDetectionSettings maliciousNetworkDetectionSettings;
        /// <summary>
        /// Left at DateTime.MinValue until assigned.
        /// </summary>
        private DateTime pauseOnDisconnectShowDate;

        #endregion

        public string DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        public string AuthenticationToken
        {
            get { return authenticationToken; }
            set { authenticationToken = value; }
        }

        public string RenewToken
        {
            get { return renewToken; }
            set { renewToken = value; }
        }

        public User User
        {
            get { return user; }
            set { user = value; }
        }

        /// <summary>
        /// The getter returns the stored list itself, so adding to it changes these settings
        /// directly. The setter accepts any reference, including null, after which the getter
        /// returns null.
        /// </summary>
        public List<Location> RecentLocations
        {
            get { return recentLocations; }
            set { recentLocations = value; }
        }

        /// <summary>
        /// Same sharing as RecentLocations: callers mutate the stored list of Guid values directly.
        /// </summary>
        public List<Guid> FavoriteLocations
        {
            get { return favoriteLocations; }
            set { favoriteLocations = value; }
        }

        /// <summary>
        /// Returns the OptimalLocation created at construction until a different Location is
        /// assigned.
        /// </summary>
        public Location LastLocation
        {
            get { return lastLocation; }
            set { lastLocation = value; }
        }

        public Location AutoConnectLocation
        {
            get { return autoConnectLocation; }
            set { autoConnectLocation = value; }
        }

        public Location PreferredLocation
        {
            get { return preferredLocation; }
            set { preferredLocation = value; }
        }

        public bool AutoConnectEnabled
        {
            get { return autoConnectEnabled; }
            set { autoConnectEnabled = value; }
        }

        public Location LastOptimalLocation
        {
            get { return lastOptimalLocation; }
            set { lastOptimalLocation = value; }
        }

        public List<FeedbackEntry> FeedbackEntries
        {
            get { return feedbackEntries; }
            set { feedbackEntries = value; }
        }

        public bool SendCrashReports
        {
            get { return sendCrashReports; }
            set { sendCrashReports = value; }
        }

        public bool OsAutoStart
        {
            get { return osAutoStart; }
            set { osAutoStart = value; }
        }

        public VpnProtocol VpnProtocolType
        {
            get { return vpnProtocolType; }
            set { vpnProtocolType = value; }
        }

        public bool StartMinimized
        {
            get { return startMinimized; }
            set { startMinimized = value; }
        }

        public bool IsWindowMaximized
        {
            get { return isWindowMaximized; }
            set { isWindowMaximized = value; }
        }

        public bool IsStatusNotificationsOn
        {
            get { return isStatusNotificationsOn; }
            set { isStatusNotificationsOn = value; }
        }

        public Coordinates InitialWindowSize
        {
            get { return initialWindowSize; }
            set { initialWindowSize = value; }
        }

        /// <summary>
        /// Reads as a NaN pair until a position is assigned.
        /// </summary>
        public Coordinates InitialWindowPosition
        {
            get { return initialWindowPosition; }
            set { initialWindowPosition = value; }
        }

        public List<string> TrustedNetworks
        {
            get { return trustedNetworks; }
            set { trustedNetworks = value; }
        }

        public bool SplitTunneling
        {
            get { return splitTunneling; }
            set { splitTunneling = value; }
        }

        public bool ReverseAppSplitTunnelingEnabled
        {
            get { return reverseAppSplitTunnelingEnabled; }
            set { reverseAppSplitTunnelingEnabled = value; }
        }

        public bool IpSplitTunneling
        {
            get { return ipSplitTunneling; }
            set { ipSplitTunneling = value; }
        }

        /// <summary>
        /// Applications and ReverseApplications are two separate lists. Putting an entry in one
        /// does not affect the other.
        /// </summary>
        public List<UserApplication> Applications
        {
            get { return applications; }
            set { applications = value; }
        }

        public List<UserApplication> ReverseApplications
        {
            get { return reverseApplications; }
            set { reverseApplications = value; }
        }

        public List<string> Websites
        {
            get { return websites; }
            set { websites = value; }
        }

        public bool CleanWebEnabled
        {
            get { return cleanWebEnabled; }
            set { cleanWebEnabled = value; }
        }

        /// <summary>
        /// Hands out the stored list, so removing an entry from the returned list removes it from
        /// these settings.
        /// </summary>
        public List<string> AlternativeIps
        {
            get { return alternativeIps; }
            set { alternativeIps = value; }
        }

        public bool RestrictionModeCheckEnabled
        {
            get { return restrictionModeCheckEnabled; }
            set { restrictionModeCheckEnabled = value; }
        }

        public bool IsUpdateAvailable
        {
            get { return isUpdateAvailable; }
            set { isUpdateAvailable = value; }
        }

        public string CultureName
        {
            get { return cultureName; }
            set { cultureName = value; }
        }

        public bool WasOnboarded
        {
            get { return wasOnboarded; }
            set { wasOnboarded = value; }
        }

        public DateTime TimeOfFirstConnection
        {
            get { return timeOfFirstConnection; }
            set { timeOfFirstConnection = value; }
        }

        public OptimalLocationType OptimalLocationType
        {
            get { return optimalLocationType; }
            set { optimalLocationType = value; }
        }

        /// <summary>
        /// The setter does not clamp, so any int is accepted. The 0..99 range holds only for the
        /// value drawn at construction.
        /// </summary>
        public int UserUpdateLevel
        {
            get { return userUpdateLevel; }
            set { userUpdateLevel = value; }
        }

        public bool IsTransferedDataEnabled
        {
            get { return isTransferedDataEnabled; }
            set { isTransferedDataEnabled = value; }
        }

        /// <summary>
        /// Stores whatever value is assigned, including negatives. Counting is done by callers
        /// through get and set.
        /// </summary>
        public int TotalConnectionsCount
        {
            get { return totalConnectionsCount; }
            set { totalConnectionsCount = value; }
        }

        public List<Experiment> ExperimentsList
        {
            get { return experimentsList; }
            set { experimentsList = value; }
        }

        public bool IsDarkMode
        {
            get { return isDarkMode; }
            set { isDarkMode = value; }
        }

        public string UserCountryIsoCode
        {
            get { return userCountryIsoCode; }
            set { userCountryIsoCode = value; }
        }

        public TrayPopUpSettings TrayPopUpSettings
        {
            get { return trayPopUpSettings; }
            set { trayPopUpSettings = value; }
        }

        public List<ManualLocation> RecentManualLocations
        {
            get { return recentManualLocations; }
            set { recentManualLocations = value; }
        }

        /// <summary>
        /// Replaces the whole key pair at once. The two parts are never set separately here.
        /// </summary>
        public KeyPair WireguardKeyPair
        {
            get { return wireguardKeyPair; }
            set { wireguardKeyPair = value; }
        }

        public int TotalTimesReferralLinkCopied
        {
            get { return totalTimesReferralLinkCopied; }
            set { totalTimesReferralLinkCopied = value; }
        }

        public int TotalTicketsSent
        {
            get { return totalTicketsSent; }
            set { totalTicketsSent = value; }
        }

        public bool IsLocalNetworkEnabled
        {
            get { return isLocalNetworkEnabled; }
            set { isLocalNetworkEnabled = value; }
        }

        public bool IsKillSwitchNotificationsEnabled
        {
            get { return isKillSwitchNotificationsEnabled; }
            set { isKillSwitchNotificationsEnabled = value; }
        }

        /// <summary>
        /// Holds the UTC construction time until a caller stores a snooze end.
        /// </summary>
        public DateTimeOffset ReminderToConnectSnoozingEnd
        {
            get { return reminderToConnectSnoozingEnd; }
            set { reminderToConnectSnoozingEnd = value; }
        }

        public bool IsFirstScanDone
        {
            get { return isFirstScanDone; }
            set { isFirstScanDone = value; }
        }

        public ReminderToConnectState ReminderToConnectState
        {
            get { return reminderToConnectState; }
            set { reminderToConnectState = value; }
        }

        public AntivirusLicense AntivirusLicense
        {
            get { return antivirusLicense; }
            set { antivirusLicense = value; }
        }

        public List<ScheduledScan> ScheduledScans
        {
            get { return scheduledScans; }
            set { scheduledScans = value; }
        }

        public bool WasKillSwitchExplained
        {
            get { return wasKillSwitchExplained; }
            set { wasKillSwitchExplained = value; }
        }

        public bool IsIpRotatorEnabled
        {
            get { return isIpRotatorEnabled; }
            set { isIpRotatorEnabled = value; }
        }

        public bool IsIpRotatorInfoShown
        {
            get { return isIpRotatorInfoShown; }
            set { isIpRotatorInfoShown = value; }
        }

        public bool WasNotifiedAntivirusUpdateNeeded
        {
            get { return wasNotifiedAntivirusUpdateNeeded; }
            set { wasNotifiedAntivirusUpdateNeeded = value; }
        }

        public bool WasNotifiedAboutRemainingAntivirusProductLeftovers
        {
            get { return wasNotifiedAboutRemainingAntivirusProductLeftovers; }
            set { wasNotifiedAboutRemainingAntivirusProductLeftovers = value; }
        }

        public bool WasNotifiedAboutFailedWebcamProtectionInstallation
        {
            get { return wasNotifiedAboutFailedWebcamProtectionInstallation; }
            set { wasNotifiedAboutFailedWebcamProtectionInstallation = value; }
        }

        /// <summary>
        /// Returns null until a finish time has been stored.
        /// </summary>
        public DateTime? AntivirusSetupFinishedAtTime
        {
            get { return antivirusSetupFinishedAtTime; }
            set { antivirusSetupFinishedAtTime = value; }
        }

        public RealtimeSnoozeOptions RealtimeSnoozeReason
        {
            get { return realtimeSnoozeReason; }
            set { realtimeSnoozeReason = value; }
        }

        public bool WasThreatsRemainingShown
        {
            get { return wasThreatsRemainingShown; }
            set { wasThreatsRemainingShown = value; }
        }

        public PaymentNotification LastPaymentNotification
        {
            get { return lastPaymentNotification; }
            set { lastPaymentNotification = value; }
        }

        public AntivirusReminder AntivirusReminder
        {
            get { return antivirusReminder; }
            set { antivirusReminder = value; }
        }

        public KillSwitchOptions KillSwitchOption
        {
            get { return killSwitchOption; }
            set { killSwitchOption = value; }
        }

        public bool IsUnsecureNetworkWarningEnabled
        {
            get { return isUnsecureNetworkWarningEnabled; }
            set { isUnsecureNetworkWarningEnabled = value; }
        }

        public bool IsMultiHopInitialized
        {
            get { return isMultiHopInitialized; }
            set { isMultiHopInitialized = value; }
        }

        public bool IsBetaMultiHopShown
        {
            get { return isBetaMultiHopShown; }
            set { isBetaMultiHopShown = value; }
        }

        public bool IsLanguagesRemovalShown
        {
            get { return isLanguagesRemovalShown; }
            set { isLanguagesRemovalShown = value; }
        }

        /// <summary>
        /// Returns the stored list. Like every list property here, the setter accepts null.
        /// </summary>
        public List<Location> DedicatedIpLocations
        {
            get { return dedicatedIpLocations; }
            set { dedicatedIpLocations = value; }
        }

        public bool IsDedicatedIpInfoShown
        {
            get { return isDedicatedIpInfoShown; }
            set { isDedicatedIpInfoShown = value; }
        }

        public MaliciousNetworkDetectionSettings MaliciousNetworkDetectionSettings
        {
            get { return maliciousNetworkDetectionSettings; }
            set { maliciousNetworkDetectionSettings = value; }
        }
        /// <summary>
        /// Returns DateTime.MinValue until a date has been assigned, so comparisons against the
        /// current date see it as far in the past.
        /// </summary>
        public DateTime PauseOnDisconnectShowDate
        {
            get { return pauseOnDisconnectShowDate; }
            set { pauseOnDisconnectShowDate = value; }
        }
    }
}
