// Stand-in for the antivirus engine SDK Dalrotia.EndpointProtection (its data types), which is not
// available here. Only the members that the callers read or write.
namespace Dalrotia.EndpointProtection
{
    public enum ProtectionStatus
    {
        Inactive,
        Active
    }

    public enum PredefinedScans
    {
        QuickScan,
        SystemScan
    }

    public enum ScanStatus
    {
        InProgress,
        Finished,
        Canceled
    }

    public enum FileScanResult
    {
        Clean,
        Infected,
        Error
    }

    public enum UpdateResult
    {
        Success,
        Failed
    }

    /// <summary>
    /// What the scanner does with an infected file: nothing, delete it, or move it into the
    /// quarantine instead of deleting it.
    /// </summary>
    public class ScanConfiguration
    {
        public bool DeleteInfectedFile { get; set; }
        public bool QuarantineInfectedFileBeforeDeletion { get; set; }
    }

    public class FileItem
    {
        public string FilePath { get; set; }
        public FileScanResult ScanResult { get; set; }
    }

    public class MalwareItem
    {
        public string FilePath { get; set; }
        public string MalwareName { get; set; }
    }

    public class ScanStatistic
    {
        public ScanStatus EndScanStatus { get; set; }
        public long ScannedFilesCount { get; set; }
        public long InfectedFilesCount { get; set; }
    }

    public class QuarantineItem
    {
        public string QuaItemName { get; set; }
        public string OriginalPath { get; set; }
        public string Malware { get; set; }
        public string Sha256 { get; set; }
        public DateTime UtcTime { get; set; }
    }

    public class ArchivesSettings
    {
        public bool IsArchiveScanEnabled { get; set; }
        public long ArchiveMaxSize { get; set; }
        public long ArchiveMaxCount { get; set; }
        public long ArchiveMaxRatio { get; set; }
        public long ArchiveMaxRecursion { get; set; }
    }

    public class RtpScanCounters
    {
        public ulong LocalScanCount { get; set; }
    }

    public class RtpScanItem
    {
        public string FilePath { get; set; }
        public string MalwareName { get; set; }
    }

    public class RtpFileAccessItem
    {
        public string FilePath { get; set; }
        public string ProcessPath { get; set; }
    }

    public class BehaviorDetection
    {
        public string MalwareName { get; set; }
    }

    /// <summary>
    /// Named as the engine's script-scan report names its fields.
    /// </summary>
    public class AmsiAlert
    {
        public string[] malwareNames { get; set; }
        public string timestamp { get; set; }
        public string dataFile { get; set; }
    }

    public class SentryDetection
    {
        public string FilePath { get; set; }
        public string MalwareName { get; set; }
        public DateTime UtcTime { get; set; }
    }

    public class InfoOnDomainBlacklisted
    {
        public string Domain { get; set; }
        public int ProcessId { get; set; }
        public string ProcessPath { get; set; }
    }

    public class InfoOnFileDetected
    {
        public string Url { get; set; }
        public ulong FileSize { get; set; }
        public string DetectionName { get; set; }
        public string ContentType { get; set; }
        public int ProcessId { get; set; }
        public string ProcessPath { get; set; }
    }

    public class InfoOnInvalidCertificate
    {
        public string CertificateDomain { get; set; }
        public string CertificateThumbprint { get; set; }
        public int ProcessId { get; set; }
        public string ProcessPath { get; set; }
    }

    /// <summary>
    /// Categories are the engine's category numbers.
    /// </summary>
    public class InfoOnWebContentCategoryMatch
    {
        public string Url { get; set; }
        public int[] Categories { get; set; }
        public int ProcessId { get; set; }
        public string ProcessPath { get; set; }
    }

    public class UsbDeviceItem
    {
        public string Product { get; set; }
        public string DeviceProductId { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string SerialNumber { get; set; }
        public string RootPath { get; set; }
        public string VolumeName { get; set; }
    }

    public class ProxySettings
    {
        public string Server { get; set; }
        public int Port { get; set; }
    }
}
