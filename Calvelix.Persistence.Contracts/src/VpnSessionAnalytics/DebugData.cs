namespace Calvelix.Persistence.Contracts.VpnSessionAnalytics;

/// <summary>
/// Not exported publicly. Used to troubleshoot issues with the client
/// </summary>
public record DebugData
{
    /// <summary>
    /// Whole hours only; object initializers that omit this required value fail to compile.
    /// </summary>
    public required int HoursSinceLastUpdate { get; init; }
}
