namespace Calvelix.Persistence.Contracts.DedicatedIp;

/// <summary>
/// Reads and writes one availability flag; both calls are asynchronous.
/// </summary>
public interface IDedicatedIpLocationAvailabilityRepository
{
    Task<bool> GetIsDedicatedIpAvailable();
    Task SetIsDedicatedIpLocationAvailable(bool isAvailable);
}
