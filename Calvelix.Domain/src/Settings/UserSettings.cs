/*
 * Mutable collection of persisted user preferences, credentials, counters and feature state, with
 * initializers for first-run defaults. Collections start empty rather than null. Properties
 * without an initializer keep their type default: null, false, zero or DateTime.MinValue. Some
 * defaults are computed per instance, so two freshly built objects can differ.
 */
using System;
using System.Collections.Generic;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Payment;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Wireguard;

namespace Calvelix.Domain.Settings
{
    public class UserSettings
    {
        /// <summary>
        /// An 800 by 600 size, used as the initial value of InitialWindowSize.
        /// </summary>
        public static Coordinates DefaultWindowSize { get; } = new Coordinates(800d, 600d);
        /// <summary>
        /// Both coordinates are NaN, which compares unequal to every value including itself, so
        /// code testing for this default must use double.IsNaN rather than ==.
        /// </summary>
        public static Coordinates DefaultWindowPosition { get; } = new Coordinates(double.NaN, double.NaN);

        public string DeviceId { get; set; }

        public string AuthenticationToken { get; set; }

        public string RenewToken { get; set; }

        public User User { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until set, unlike LastLocation and
        /// AutoConnectLocation, which start as a parameterless OptimalLocation.
        /// </summary>
        public Location PreferredLocation { get; set; }
        public bool AutoConnectEnabled { get; set; } = false;

        public Location LastLocation { get; set; } = new OptimalLocation();
        /// <summary>
        /// Also null until set.
        /// </summary>
        public Location LastOptimalLocation { get; set; }
        public Location AutoConnectLocation { get; set; } = new OptimalLocation();

        public List<FeedbackEntry> FeedbackEntries { get; set; } = new List<FeedbackEntry>();

        public bool SendCrashReports { get; set; } = true;

        public VpnProtocol VpnProtocolType { get; set; }

        public bool OsAutoStart { get; set; } = true;

        public bool StartMinimized { get; set; } = false;

        public bool IsWindowMaximized { get; set; }

        public bool SplitTunneling { get; set; }

        public bool ReverseAppSplitTunnelingEnabled { get; set; }

        public bool IpSplitTunneling { get; set; }

        public bool CleanWebEnabled { get; set; }

        public bool IsUpdateAvailable { get; set; }

        public bool WasOnboarded { get; set; }

        /// <summary>
        /// DateTime.MinValue until first assigned.
        /// </summary>
        public DateTime TimeOfFirstConnection { get; set; }

        /// <summary>
        /// Starts as a reference to the shared static default instance, not a copy of it.
        /// </summary>
        public Coordinates InitialWindowSize { get; set; } = DefaultWindowSize;

        public Coordinates InitialWindowPosition { get; set; } = DefaultWindowPosition;

        public OptimalLocationType OptimalLocationType { get; set; }

        public bool IsStatusNotificationsOn { get; set; } = true;

        /// <summary>
        /// Like the other counters, it starts at zero.
        /// </summary>
        public int RatingDisplayCounter { get; set; } = 0;

        public int TotalConnectionCount { get; set; }

        public int TotalDisconnectCount { get; set; }

        public int TotalSessionsCount { get; set; }

        public bool IsDarkMode { get; set; } = false;

        public int TotalTimesReferralLinkCopied { get; set; } = 0;

        public int TotalTicketsSent { get; set; } = 0;

        public List<Location> RecentLocations { get; set; } = new List<Location>();

        public List<FavoriteLocationMetadata> FavoriteLocations { get; set; } = new List<FavoriteLocationMetadata>();

        public List<string> TrustedNetworks { get; set; } = new List<string>();

        public List<UserApplication> Applications { get; set; } = new List<UserApplication>();

        public List<UserApplication> ReverseApplications { get; set; } = new List<UserApplication>();

        public List<string> Websites { get; set; } = new List<string>();

        /// <summary>
        /// Starts with four preset addresses; assigning the property replaces the whole list.
        /// </summary>
        public List<string> AlternativeIps { get; set; } = new List<string>()
        {
            "203.0.113.10",
            "203.0.113.11",
            "203.0.113.12",
            "203.0.113.13"
        };

        public bool RestrictionModeCheckEnabled { get; set; } = true;

        public string CultureName { get; set; } = string.Empty;

        public string UserCountryIsoCode { get; set; } = string.Empty;

        public bool IsFirstScanDone { get; set; } = false;

        public bool WasKillSwitchExplained { get; set; } = false;

        public bool IsLanguagesRemovalShown { get; set; }

        public bool IsIpRotatorEnabled { get; set; } = false;

        public bool IsIpRotatorInfoShown { get; set; }

        public bool WasNotifiedAntivirusUpdateNeeded { get; set; }

        public bool WasNotifiedAboutRemainingAntivirusProductLeftovers { get; set; }

        public bool WasNotifiedAboutFailedWebcamProtectionInstallation { get; set; } = false;

        /// <summary>
        /// Nullable, so an unset value is null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? AntivirusSetupFinishedAtTime { get; set; }

        public bool WasThreatsRemainingShown { get; set; }

        /// <summary>
        /// Random.Next(0, 100) returns 0 to 99 inclusive, since the upper bound is exclusive. A
        /// value such as 42 is drawn once for each constructed instance.
        /// </summary>
        public int UserUpdateLevel { get; set; } = new Random().Next(0, 100);

        public List<Experiment> ExperimentsList { get; set; } = new List<Experiment>();

        public AntivirusReminder AntivirusReminder { get; set; }

        public KillSwitchOptions KillSwitchOption { get; set; } = KillSwitchOptions.Soft;

        public TrayPopUpSettings TrayPopUpSettings { get; set; } = new TrayPopUpSettings();

        public bool IsMultiHopInitialized { get; set; }

        public bool IsBetaMultiHopShown { get; set; }

        public bool IsPauseOnDisconnectShown { get; set; }

        public List<ManualLocation> RecentManualLocations { get; set; } = new List<ManualLocation>();

        public KeyPair WireguardKeyPair { get; set; } = new KeyPair(string.Empty, string.Empty);

        public bool IsLocalNetworkEnabled { get; set; } = true;

        public bool IsKillSwitchNotificationsEnabled { get; set; } = true;

        public MaliciousNetworkDetectionSettings MaliciousNetworkDetectionSettings { get; set; }

        public DateTime PauseOnDisconnectShowDate { get; set; }

        public AvailableDomain AvailableDomain {  get; set; }

        public bool IsUnsecureNetworkWarningEnabled { get; set; } = true;

        public bool IsLocationSwitchWarningDisabled { get; set; }

        public DateTime LatestUpdateDialogShownDate { get; set; }

        public bool IsAutoRecoveryEnabled { get; set; } = false;

        public ConnectionAutoRecoveryDetails ConnectionAutoRecoveryDetails { get; set; }

        public AntivirusLicense AntivirusLicense { get; set; } = new AntivirusLicense(0, string.Empty);

        public List<ScheduledScan> ScheduledScans { get; set; } = new List<ScheduledScan>();

        public bool IsDedicatedIpSensitiveStorageMigrated { get; set; }

        /// <summary>
        /// The default notification of type None is stamped with the UTC time at construction, so
        /// each new instance carries its own time.
        /// </summary>
        public PaymentNotification LastPaymentNotification { get; set; } = new PaymentNotification(PaymentNotificationType.None, DateTimeOffset.UtcNow);

        public List<Location> DedicatedIpLocations {get;set;} = new List<Location>();
    }
}
