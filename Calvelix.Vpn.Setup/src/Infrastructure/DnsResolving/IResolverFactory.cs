/*
 * Declares an async factory that produces a Resolver.
 */
using Calvelix.Dns;

namespace Calvelix.Infrastructure.DnsResolving;

public interface IResolverFactory
{
    Task<Resolver> Create();
}
