/*
 * Event marking the start of scan initialization, with the scan type, optional schedule id and a
 * missed-schedule flag.
 */
using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class ScanInitializationStarted
    {
        public ScanType ScanType { get; set; }
        public int? ScheduleId { get; set; }
        public bool IsMissedSchedule { get; set; }
    }
}
