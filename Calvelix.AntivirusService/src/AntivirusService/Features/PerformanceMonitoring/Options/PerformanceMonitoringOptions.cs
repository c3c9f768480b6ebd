/*
 * Settings record for performance monitoring, holding the check interval, a CPU percentage
 * threshold, how long that threshold applies, and the name of the antivirus engine process to
 * watch.
 */
namespace Calvelix.AntivirusService.Features.PerformanceMonitoring.Options;

public record PerformanceMonitoringOptions
{
    public const string SectionName = "PerformanceMonitoring";
    public required TimeSpan MonitorInterval { get; init; }
    public required float CpuPercentageThreshold { get; init; }
    public required TimeSpan CpuUsageTimeThreshold { get; init; }
    public required string AntivirusEngineProcessName { get; init; }
}
