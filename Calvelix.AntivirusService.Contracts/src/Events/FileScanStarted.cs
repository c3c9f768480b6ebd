/*
 * Event recording the start of a scan: its type, start time and an optional schedule id.
 */
using Calvelix.AntivirusService.Contracts.Models;
using System;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class FileScanStarted
    {
        public ScanType ScanType { get; set; }
        public DateTime StartedAt { get; set; }
        public int? ScheduleId { get; set; }
    }
}
