/*
 * Wraps a single on-access report in an object whose Report reference is fixed at construction.
 */
using Calvelix.AntivirusService.Contracts.Models.Reporting;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    public class RemindedOnAccessScanReportPublisher
    {
        public RemindedOnAccessScanReportPublisher(OnAccessScanReport report)
        {
            Report = report;
        }

        public OnAccessScanReport Report { get; }
    }
}
