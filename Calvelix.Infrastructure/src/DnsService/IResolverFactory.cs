/*
 * Contract that asynchronously creates a Calvelix.Dns Resolver instance.
 */
using Calvelix.Dns;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.DnsService
{
    public interface IResolverFactory
    {
        Task<Resolver> Create();
    }
}
