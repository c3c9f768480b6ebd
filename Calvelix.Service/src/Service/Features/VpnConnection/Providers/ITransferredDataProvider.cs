/*
 * Reads transferred data, which may be null, and resets that data asynchronously.
 */
using Calvelix.Service.Features.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Providers
{
    public interface ITransferredDataProvider
    {
        Task<TransferredData?> GetTransferredData();

        Task ResetData();
    }
}
