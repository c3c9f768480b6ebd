/*
 * Reports each item added to quarantine, and tries to delete or restore an item by its identifier;
 * each attempt reports success.
 */
using TelleRen.Core.Contracts.Quarantine.Events;

namespace TelleRen.Core.Contracts.Quarantine;

public interface IQuarantiner
{
    event EventHandler<ThreatFileQuarantined> ItemAdded;
    Task<bool> TryRemove(string itemId);
    Task<bool> TryRestore(string itemId, string destinationPath);
}
