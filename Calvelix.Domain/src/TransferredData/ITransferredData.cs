/*
 * Reads the transferred data entry and resets it, asynchronously.
 */
namespace Calvelix.Domain.TransferredData;

public interface ITransferredData
{
    Task ResetData();
    Task<TransferredDataEntry> GetTransferredData();
}
