/*
 * Persisted service settings keyed by Id: license id and path, subscription end, realtime
 * protection status and snooze details, last update date, quick scan paths, quarantine auto-delete
 * start time, and a scheduled-scans migration flag.
 */
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using System;
using System.Collections.Generic;

namespace Calvelix.AntivirusService.Contracts.Models.Persistence
{
    public class AntivirusSettings
    {
        public int Id { get; set; }
        public uint LicenseId { get; set; }
        public string LicensePath { get; set; }
        public DateTime? SubscriptionValidUntil { get; set; }
        public RealtimeProtectionStatus RealtimeProtectionStatus { get; set; }
        public DateTime? LastUpdateDate { get; set; }
        /// <summary>
        /// Both SnoozeInfo fields are nullable, so partly filled snooze data can be stored.
        /// </summary>
        public SnoozeInfo SnoozeInfo { get; set; }
        /// <summary>
        /// Declared as IEnumerable, so any sequence can be stored here, and being a reference it
        /// may also be null.
        /// </summary>
        public IEnumerable<string> QuickScanPaths { get; set; }
        public DateTime? QuarantineAutoDeleteStartedAt { get; set; }
        public bool IsScheduledScansMigrationCompleted { get; set; }
    }
}
