// Stand-in for the antivirus engine SDK Dalrotia.EndpointProtection, which is not available here.
// EppDaemon plays the engine's service: one instance a data directory, shared by every client in
// this process. It keeps the settings and on/off states the feature objects read and write, scans
// files for the EICAR test string and keeps a quarantine folder. Settings live in memory only.
using System.Collections.Concurrent;
using MessageRpc.Net;

namespace Dalrotia.EndpointProtection
{
    internal sealed class EppDaemon
    {
        private static readonly ConcurrentDictionary<string, EppDaemon> _daemons = new ConcurrentDictionary<string, EppDaemon>();

        private EppDaemon(string dataDirectory)
        {
            Quarantine = new QuarantineStore(Path.Combine(dataDirectory, "Quarantine"));
            Scans = new ScanEngine(this);
        }

        public static EppDaemon Attach(string dataDirectory)
        {
            var fullPath = Path.GetFullPath(dataDirectory);
            return _daemons.GetOrAdd(fullPath, path => new EppDaemon(path));
        }

        public object Sync { get; } = new object();

        public QuarantineStore Quarantine { get; }

        public ScanEngine Scans { get; }

        // Scanner configuration.
        public List<string> ExcludedPaths { get; } = new List<string>();

        // Real-time protection and its configuration.
        public bool RealTimeActive { get; set; }
        public bool RealTimePermanentlyDisabled { get; set; }
        public ulong RealTimeLocalScanCount { get; set; }
        public List<string> PathsProtectedFromModification { get; } = new List<string>();
        public bool IsQuarantineEnabled { get; set; }
        public ArchivesSettings ArchiveSettings { get; set; } = new ArchivesSettings();
        public bool IsProtectionCloudScanEnabled { get; set; }
        public bool IsBehaviorDetectionsEnabled { get; set; }
        public bool IsScanNetworkDrivesEnabled { get; set; }
        public bool IsUrlCloudScanEnabled { get; set; }

        // Web protection and its configuration.
        public bool NetActive { get; set; }
        public bool LocalNetworkScan { get; set; }
        public string BlockingPageOnAucCategoryDetection { get; set; }
        public string BlockingPageOnBlacklisted { get; set; }
        public string BlockingPageOnFileDetection { get; set; }
        public List<string> DeniedDomains { get; } = new List<string>();
        public List<string> AllowedDomains { get; } = new List<string>();
        public List<string> AllowedUrls { get; } = new List<string>();

        // The other switches.
        public bool AmsiActive { get; set; }
        public bool FirewallEnabled { get; set; }
        public bool UsbNotifierActive { get; set; }
        public DateTime SubscriptionExpirationDate { get; set; }

        // Updates.
        public bool UpdateRunning { get; set; }
        public DateTime LastSuccessfulUpdate { get; set; }

        // The engine's events; the feature objects hand their subscribers on to these.
        public EventHandler<ProtectionStatus> RealTimeStatusChanged;
        public EventHandler<RtpScanItem> RealTimeMalwareDetected;
        public EventHandler<BehaviorDetection> BehaviorDetected;
        public EventHandler<RtpFileAccessItem> FileAccessBlocked;
        public EventHandler<ProtectionStatus> NetStatusChanged;
        public EventHandler<InfoOnDomainBlacklisted> DomainBlacklisted;
        public EventHandler<InfoOnFileDetected> NetFileDetected;
        public EventHandler<InfoOnInvalidCertificate> InvalidCertificate;
        public EventHandler<InfoOnWebContentCategoryMatch> WebContentCategoryMatch;
        public EventHandler<AmsiAlert> AmsiAlerted;
        public EventHandler<SentryDetection> SentryDetected;
        public EventHandler<UsbDeviceItem> DeviceArrival;
        public EventHandler<UpdateResult> UpdateFinished;

        public bool IsExcluded(string filePath)
        {
            lock (Sync)
            {
                return ExcludedPaths.Any(excluded => IsSameOrInside(filePath, excluded));
            }
        }

        private static bool IsSameOrInside(string filePath, string excludedPath)
        {
            var file = Path.GetFullPath(filePath);
            var excluded = Path.TrimEndingDirectorySeparator(Path.GetFullPath(excludedPath));
            return file == excluded || file.StartsWith(excluded + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// Held by each feature object: the engine it was made on (its events stay reachable after a
    /// disconnect, so handlers can be detached) and the link that every call checks first.
    /// </summary>
    internal sealed class DaemonLink
    {
        private readonly IMessenger _messenger;

        public DaemonLink(IMessenger messenger)
        {
            _messenger = messenger;
            Events = DaemonMessenger.Resolve(messenger);
        }

        public EppDaemon Events { get; }

        public EppDaemon Daemon => DaemonMessenger.Resolve(_messenger);
    }
}
