/*
 * Immutable event carrying average CPU usage and average RAM usage, the latter measured in bytes.
 */
namespace Calvelix.AntivirusService.Contracts.PerformanceMonitoring.Events;

public record HighResourcesUsageDetected
{
    public required float AverageCpuUsage { get; init; } = default!;
    public required long AverageRamUsageBytes { get; init; } = default!;
}
