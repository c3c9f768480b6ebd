/*
 * Immutable result of scanning one archive file: its path, the number of threats found inside, and
 * a correlation id matching the kind held by ArchiveInfo.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.FileScanner
{
    public class ArchiveScan
    {
        public ArchiveScan(string filePath, int totalThreatsFound, Guid correlationId)
        {
            FilePath = filePath;
            TotalThreatsFound = totalThreatsFound;
            CorrelationId = correlationId;
        }

        public string FilePath { get; }
        public int TotalThreatsFound { get; }
        public Guid CorrelationId { get; }
    }
}
