/*
 * Declares a single async operation, FlushDns, with no result value.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.DnsService
{
    public interface IDnsService
    {
        Task FlushDns();
    }
}
