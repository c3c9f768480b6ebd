/*
 * Listens for high-resource-usage events and logs each one as an analytics event. The CPU average
 * is sent as text with two decimals, and the RAM average is turned into a 100 MB range label so
 * that similar readings fall into the same group.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Storage;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.PerformanceMonitoring.ProcessManagers
{
    public class PerformanceAnalyticsManager : IHandle<HighResourcesUsageDetected>
    {
        private const int RamUsageGroupSizeMegabytes = 100;
        
        private readonly IAnalyticsLogger _analyticsLogger;

        public PerformanceAnalyticsManager(IAnalyticsLogger analyticsLogger, IEventAggregator eventAggregator)
        {
            _analyticsLogger = analyticsLogger;
            
            eventAggregator.Subscribe(this, true);
        }

        public Task HandleAsync(HighResourcesUsageDetected message, CancellationToken cancellationToken)
        {
            // The cast drops any fractional megabytes before the value is grouped.
            int ramUsageMegabytes = (int)StorageConverter.BytesToMegabytes(message.AverageRamUsageBytes);

            // Invariant culture keeps a dot as the decimal separator whatever the machine locale,
            // so the analytics values stay comparable.
            _analyticsLogger.Event("Av_Common_HighResourcesUsageDetected", new PropertyDictionary
            {
                { "CpuUsageAverage", message.AverageCpuUsage.ToString("F2", CultureInfo.InvariantCulture) },
                { "RamUsageAverageInMb", GetGroupName(ramUsageMegabytes, RamUsageGroupSizeMegabytes) }
            });
            
            return Task.CompletedTask;
        }

        private static string GetGroupName(int ramUsageMegabytes, int groupSize)
        {
            // Integer division rounds down to the start of the range: 1234 MB with a group size of
            // 100 gives 12 * 100 = 1200, so the label becomes "[1200; 1300)", a half-open range.
            int from = (ramUsageMegabytes / groupSize) * groupSize;
            int to = from + groupSize;

            return $"[{from.ToString(CultureInfo.InvariantCulture)}; {to.ToString(CultureInfo.InvariantCulture)})";
        }
    }
}
