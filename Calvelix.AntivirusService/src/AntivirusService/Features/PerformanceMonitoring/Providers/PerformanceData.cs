/*
 * Single sample of CPU usage and RAM usage in bytes, with both properties required at
 * initialization.
 */
namespace Calvelix.AntivirusService.Features.PerformanceMonitoring.Providers;

public record PerformanceData
{
    public required float CpuUsage { get; init; }
    public required long RamUsageBytes { get; init; }
}
