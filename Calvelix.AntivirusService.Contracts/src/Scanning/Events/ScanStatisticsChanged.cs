/*
 * Event record of scan statistics: a file name, a long count and a nullable percentage.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Events;

using System.Diagnostics.CodeAnalysis;

public record ScanStatisticsChanged()
{
    [SetsRequiredMembers]
    protected ScanStatisticsChanged(ScanStatisticsChanged original)
    {
        FileName = original.FileName;
        Number = original.Number;
        Percentage = original.Percentage;
    }
    
    public required string FileName { get; init; }
    
    public required long Number { get; init; }
    
    /// <summary>
    /// Required yet nullable: initializers must assign it explicitly, even when the value is null.
    /// </summary>
    public required double? Percentage { get; init; }
}
