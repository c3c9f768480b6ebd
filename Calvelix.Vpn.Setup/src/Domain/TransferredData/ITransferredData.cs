/*
 * Asynchronous contract that returns a single TransferredDataEntry.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.TransferredData
{
    public interface ITransferredData
    {
        Task<TransferredDataEntry> GetTransferredData();
    }
}
