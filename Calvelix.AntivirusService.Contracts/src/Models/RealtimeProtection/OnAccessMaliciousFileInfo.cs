/*
 * Immutable detection from on-access scanning: file path, malware name and type, detection time,
 * and flags for files inside archives and for infected downloads.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.RealtimeProtection
{
    public class OnAccessMaliciousFileInfo
    {
        public OnAccessMaliciousFileInfo(
            string filePath,
            string malwareName,
            string malwareType,
            DateTime foundTimeUtc,
            bool isInArchive,
            bool isInfectedDownload)
        {
            FilePath = filePath;
            MalwareName = malwareName;
            MalwareType = malwareType;
            // Stored as passed with no conversion, so the caller must supply a UTC time.
            FoundTimeUtc = foundTimeUtc;
            // Only a flag: unlike MaliciousFileInformation, no archive path or correlation id is
            // kept.
            IsInArchive = isInArchive;
            IsInfectedDownload = isInfectedDownload;
        }

        public string FilePath { get; }
        public string MalwareName { get; }
        public string MalwareType { get; }
        public bool IsInArchive { get; }
        public bool IsInfectedDownload { get; }
        public DateTime FoundTimeUtc { get; }
    }
}
