/*
 * Immutable bundle of real-time protection settings: a debug file-exclusion string, an APC risk
 * level and an archive size limit, all set once by the constructor.
 */
namespace Calvelix.AntivirusLibrary.Options
{
    public class RealtimeProtectionOptions
    {

        public RealtimeProtectionOptions(
            string fileExclusionsForDebug,
            uint apcRiskLevel,
            long scanArchiveSizeLimitInBytes)
        {
            this.FileExclusionsForDebug = fileExclusionsForDebug;
            this.ApcRiskLevel = apcRiskLevel;
            this.ScanArchiveSizeLimitInBytes = scanArchiveSizeLimitInBytes;
        }

        public string FileExclusionsForDebug { get; }
        public uint ApcRiskLevel { get; }
        /// <summary>
        /// A signed byte count, stored as given; the constructor does not check zero or negative
        /// values.
        /// </summary>
        public long ScanArchiveSizeLimitInBytes { get; }
    }
}
