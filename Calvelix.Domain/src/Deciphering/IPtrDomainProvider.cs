/*
 * Returns PTR domain entries and raises an event carrying a DecipherResult when a reverse DNS
 * lookup finishes.
 */
namespace Calvelix.Domain.Deciphering;

public interface IPtrDomainProvider
{
    event EventHandler<DecipherResult>? ReverseDnsLookupFinished;
    Task<List<PtrEntry>> GetAllPtrDomains();
}
