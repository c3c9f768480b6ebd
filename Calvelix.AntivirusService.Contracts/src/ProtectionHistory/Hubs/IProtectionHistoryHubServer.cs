/*
 * Asynchronous contract for reading protection history as all items, a count-limited batch, or a
 * batch from a given item id, plus a total count and a call that clears the items. The id used as
 * a starting point is a long, while counts are int.
 */
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Hubs;

public interface IProtectionHistoryHubServer {
    Task<GetProtectionHistoryItemsResponse> GetAllProtectionHistoryItems();
    Task<GetProtectionHistoryItemsResponse> GetProtectionHistoryItems(int count);
    Task<GetProtectionHistoryItemsResponse> GetProtectionHistoryItemsFrom(long fromId, int count);
    Task<int> GetProtectionHistoryItemsCount();
    Task ClearProtectionHistoryItems();
}
