/*
 * Immutable description of the archive a detection came from: its path, whether this entry is the
 * first in the archive, and a correlation id of the same kind that ArchiveScan and ThreatAdded
 * carry.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.FileScanner
{
    public class ArchiveInfo
    {
        public ArchiveInfo(string archivePath, bool isFirstInArchive, Guid correlationId)
        {
            ArchivePath = archivePath;
            IsFirstInArchive = isFirstInArchive;
            CorrelationId = correlationId;
        }

        public string ArchivePath { get; }
        public bool IsFirstInArchive { get; }
        public Guid CorrelationId { get; }
    }
}
