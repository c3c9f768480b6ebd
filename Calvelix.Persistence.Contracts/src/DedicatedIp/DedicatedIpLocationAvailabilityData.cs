namespace Calvelix.Persistence.Contracts.DedicatedIp;

public record DedicatedIpLocationAvailabilityData
{
    /// <summary>
    /// False when not set in the initializer.
    /// </summary>
    public bool IsAvailable { get; init; }
}
