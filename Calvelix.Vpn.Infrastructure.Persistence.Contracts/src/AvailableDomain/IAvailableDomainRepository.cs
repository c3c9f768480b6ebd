/*
 * Reads and replaces one stored domain record; the interface offers no delete operation.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.AvailableDomain;

public interface IAvailableDomainRepository
{
    Task<AvailableDomainData> GetAvailableDomain();
    Task UpdateAvailableDomain(AvailableDomainData availableDomainData);
}
