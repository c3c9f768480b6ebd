/*
 * Snooze duration and the moment it started, both nullable.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.Persistence
{
    public class SnoozeInfo
    {
        public TimeSpan? SnoozedFor { get; set; }
        public DateTimeOffset? SnoozedAt { get; set; }
    }
}
