/*
 * Copies the feature's high-resource-usage event into the contract event type, carrying the
 * average CPU usage and average RAM bytes over unchanged.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.PerformanceMonitoring.Events.Mappers
{
    public class HighResourcesUsageDetectedMapper : EventMapper<HighResourcesUsageDetected, Contracts.PerformanceMonitoring.Events.HighResourcesUsageDetected>
    {
        /// <summary>
        /// Only these two averages are set on the contract event.
        /// </summary>
        protected override Contracts.PerformanceMonitoring.Events.HighResourcesUsageDetected MapInternal(HighResourcesUsageDetected @event)
        {
            return new Contracts.PerformanceMonitoring.Events.HighResourcesUsageDetected
            {
                AverageCpuUsage = @event.AverageCpuUsage,
                AverageRamUsageBytes = @event.AverageRamUsageBytes
            };
        }
    }
}
