/*
 * Event record that carries an average CPU usage and an average RAM usage in bytes, and implements
 * the messaging IEvent contract.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.PerformanceMonitoring.Events;

public record HighResourcesUsageDetected: IEvent
{
   public required float AverageCpuUsage { get; init; }
   public required long AverageRamUsageBytes { get; init; } 
}
