/*
 * Holds protection history view models along with a total count and an all-loaded flag, and lets
 * callers load the initial items, switch mode and load more items.
 */
using TelleRen.ProtectionHistory.Models;
using TelleRen.ProtectionHistory.ViewModels;

namespace TelleRen.ProtectionHistory.Services;

public interface IProtectionHistoryStore
{
    IEnumerable<IProtectionHistoryItemViewModel> ProtectionHistoryItems { get; }
    int TotalProtectionHistoryItemsCount { get; }
    bool AreAllItemsLoaded { get; }
    Task LoadProtectionHistoryItems();
    Task SetMode(ProtectionHistoryMode mode);
    Task LoadMoreItems();
}
