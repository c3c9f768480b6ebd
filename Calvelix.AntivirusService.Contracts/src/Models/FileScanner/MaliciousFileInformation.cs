/*
 * Immutable record of one malicious file found by a scan: file name, archive context, malware
 * name, type and message, whether it can be removed, a file level, and the detection time.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.FileScanner
{
    public class MaliciousFileInformation
    {
        public MaliciousFileInformation(
            string fileName,
            ArchiveInfo archive,
            string malwareName,
            string malwareType,
            string message,
            bool isRemovable,
            uint fileLevel,
            DateTime foundTimeUtc)
        {
            FileName = fileName;
            // The archive is stored without a null check, so a missing archive is kept exactly as
            // passed.
            Archive = archive;
            MalwareName = malwareName;
            MalwareType = malwareType;
            Message = message;
            IsRemovable = isRemovable;
            FileLevel = fileLevel;
            // foundTimeUtc is stored as given with no conversion, so callers must pass a UTC time
            // themselves.
            FoundTimeUtc = foundTimeUtc;
        }

        public string FileName { get; }
        public ArchiveInfo Archive { get; }
        public string MalwareName { get; }
        public string MalwareType { get; }
        public string Message { get; }
        public bool IsRemovable { get; }
        public DateTime FoundTimeUtc { get; }
        public uint FileLevel { get; }
    }
}
