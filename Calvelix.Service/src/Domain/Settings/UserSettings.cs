/*
 * Holds one user's stored state and preferences as a plain bag of public get/set properties with
 * no behavior: session identity and tokens, location history and choices, window layout, split
 * tunneling lists, antivirus and notification flags, and experiment data. Defaults come only from
 * property initializers, which run on construction. Most collections start as empty non-null
 * lists. Some members default to computed values such as a random number or the current UTC time.
 */
using System;
using System.Collections.Generic;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Notifications;
using Calvelix.Domain.Payment;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Wireguard;

namespace Calvelix.Domain.Settings
{
    public class UserSettings
    {
        public string DeviceId { get; set; }

        /// <summary>
        /// Both tokens carry no initializer, so they stay null until assigned.
        /// </summary>
        public string AuthenticationToken { get; set; }

        public string RenewToken { get; set; }

        public User User { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add entries without a null check unless the
        /// setter later assigns null.
        /// </summary>
        public List<Location> RecentLocations { get; set; } = new List<Location>();

        /// <summary>
        /// Favorites are kept as Guid identifiers, while recent locations hold whole Location
        /// objects, so a favorite has to be matched by id against some list of locations.
        /// </summary>
        public List<Guid> FavoriteLocations { get; set; } = new List<Guid>();

        /// <summary>
        /// This and AutoConnectLocation start as a new OptimalLocation rather than null.
        /// PreferredLocation and LastOptimalLocation have no initializer and stay null until set.
        /// </summary>
        public Location LastLocation { get; set; } = new OptimalLocation();

        public Location AutoConnectLocation { get; set; } = new OptimalLocation();

        public Location PreferredLocation { get; set; }

        public bool AutoConnectEnabled { get; set; }

        public Location LastOptimalLocation { get; set; }

        public List<FeedbackEntry> FeedbackEntries { get; set; } = new List<FeedbackEntry>();

        public bool SendCrashReports { get; set; } = true;

        public bool OsAutoStart { get; set; } = true;

        public VpnProtocol VpnProtocolType { get; set; } = default;

        public bool StartMinimized { get; set; } = false;

        public bool IsWindowMaximized { get; set; } = false;

        public bool IsStatusNotificationsOn { get; set; } = true;

        /// <summary>
        /// Default window size is 880 by 500.
        /// </summary>
        public Coordinates InitialWindowSize { get; set; } = new Coordinates(880d, 500d);

        /// <summary>
        /// NaN in both coordinates marks that no position has been stored. Any comparison with NaN
        /// is false, so a check for it must use double.IsNaN.
        /// </summary>
        public Coordinates InitialWindowPosition { get; set; } = new Coordinates(double.NaN, double.NaN);

        public List<string> TrustedNetworks { get; set; } = new List<string>();

        public bool SplitTunneling { get; set; } = false;

        public bool ReverseAppSplitTunnelingEnabled { get; set; } = false;

        public bool IpSplitTunneling { get; set; } = false;

        public List<UserApplication> Applications { get; set; } = new List<UserApplication>();

        public List<UserApplication> ReverseApplications { get; set; } = new List<UserApplication>();

        public List<string> Websites { get; set; } = new List<string>();

        public bool CleanWebEnabled { get; set; } = false;

        /// <summary>
        /// Seeded with four preset colon-separated entries rather than starting empty.
        /// </summary>
        public List<string> AlternativeIps { get; set; } = new List<string>() { "3F:40:38:29:34:35:36:37:38:39:30", "3B:38:29:37:26:36:44:42:46:37:54:34", "50:64:65:66:67:68:69:70:60:92:31:86:45:55:83:87", "20:66:66:42:33:36:53:54:34:30:22:28:84:54:32:50" };

        public bool RestrictionModeCheckEnabled { get; set; } = true;

        public bool IsUpdateAvailable { get; set; }

        public string CultureName { get; set; } = "";

        public bool WasOnboarded { get; set; } = false;

        /// <summary>
        /// With no initializer this is default(DateTime), which is DateTime.MinValue, until a first
        /// connection is recorded.
        /// </summary>
        public DateTime TimeOfFirstConnection
        {
            get;
            set;
        }

        public OptimalLocationType OptimalLocationType { get; set; } = default;

        /// <summary>
        /// Next(0, 100) excludes its upper bound, so each new instance draws a value from 0 through
        /// 99. For example, two fresh instances can get 7 and 93.
        /// </summary>
        public int UserUpdateLevel { get; set; } = new Random().Next(0, 100);

        public bool IsTransferedDataEnabled { get; set; } = true;

        public int TotalConnectionsCount { get; set; }

        public List<Experiment> ExperimentsList { get; set; } = new List<Experiment>();

        public bool IsDarkMode { get; set; } = false;

        public string UserCountryIsoCode { get; set; } = String.Empty;

        public TrayPopUpSettings TrayPopUpSettings { get; set; } = new TrayPopUpSettings();

        public List<ManualLocation> RecentManualLocations { get; set; } = new List<ManualLocation>();

        public KeyPair WireguardKeyPair { get; set; } = new KeyPair(string.Empty, string.Empty);

        public int TotalTimesReferralLinkCopied { get; set; } = default;

        public int TotalTicketsSent { get; set; } = default;

        public bool IsLocalNetworkEnabled { get; set; } = true;

        public bool IsKillSwitchNotificationsEnabled { get; set; } = true;

        /// <summary>
        /// Set to the construction time, so a new instance's snooze end already lies at or before
        /// "now" when first read.
        /// </summary>
        public DateTimeOffset ReminderToConnectSnoozingEnd { get; set; } = DateTimeOffset.UtcNow;

        public bool IsFirstScanDone { get; set; }

        public ReminderToConnectState ReminderToConnectState { get; set; } = default;

        public AntivirusLicense AntivirusLicense { get; set; } = new AntivirusLicense(0, string.Empty);

        public List<ScheduledScan> ScheduledScans { get; set; } = new List<ScheduledScan>();

        public bool WasKillSwitchExplained { get; set; }

        public bool IsIpRotatorEnabled { get; set; }

        public bool IsIpRotatorInfoShown { get; set; }

        public bool WasNotifiedAntivirusUpdateNeeded { get; set; }

        public bool WasNotifiedAboutRemainingAntivirusProductLeftovers { get; set; }

        public bool WasNotifiedAboutFailedWebcamProtectionInstallation { get; set; }

        /// <summary>
        /// Nullable, so it is null until setup finishes, unlike the non-nullable dates that fall
        /// back to DateTime.MinValue.
        /// </summary>
        public DateTime? AntivirusSetupFinishedAtTime { get; set; }

        public RealtimeSnoozeOptions RealtimeSnoozeReason { get; set; }

        public bool WasThreatsRemainingShown { get; set; }

        /// <summary>
        /// Starts with type None, stamped with the construction time.
        /// </summary>
        public PaymentNotification LastPaymentNotification { get; set; } = new PaymentNotification(PaymentNotificationType.None, DateTimeOffset.UtcNow);

        public AntivirusReminder AntivirusReminder { get; set; }

        public KillSwitchOptions KillSwitchOption { get; set; }

        public bool IsUnsecureNetworkWarningEnabled { get; set; } = true;

        public bool IsMultiHopInitialized { get; set; }

        public bool IsBetaMultiHopShown { get; set; }
        
        public bool IsLanguagesRemovalShown { get; set; }

        public List<Location> DedicatedIpLocations { get; set; } = new List<Location>();

        public bool IsDedicatedIpInfoShown { get; set; }

        public MaliciousNetworkDetectionSettings MaliciousNetworkDetectionSettings { get; set; }

        /// <summary>
        /// No initializer, so it also starts at DateTime.MinValue.
        /// </summary>
        public DateTime PauseOnDisconnectShowDate { get; set; }

        public AvailableDomain AvailableDomain { get; set; }
    }
}
