/*
 * Turns a real-time protection performance report into text.
 */
using Calvelix.AntivirusService.RealtimeProtection.Reporting.Reports;

namespace Calvelix.AntivirusService.RealtimeProtection.Reporting.Formatters
{
    public interface IReportFormatter
    {
        string Format(RealtimeProtectionPerformanceReport report);
    }
}
