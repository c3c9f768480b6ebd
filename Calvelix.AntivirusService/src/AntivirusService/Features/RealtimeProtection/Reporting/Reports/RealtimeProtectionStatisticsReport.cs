/*
 * Immutable report record whose two members are required, so every initializer must set both.
 */
using System;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Reporting.Reports;

public record RealtimeProtectionStatisticsReport
{
    public required long TotalFilesScanned { get; init; }
    public required DateTime ReportDate { get; init; }
}
