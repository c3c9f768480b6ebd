/*
 * Async contract over protection history: new items go in as ProtectionHistoryPendingItem values
 * and come back as ProtectionHistoryItem entries. Reads include a paged form that starts from a
 * long item id. Pruning takes two steps: first pick ids by age or by limit, then pass that list to
 * RemoveProtectionHistoryItems.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;

namespace TelleRen.Persistence.Contracts.ProtectionHistory;

public interface IProtectionHistoryRepository
{
  Task<List<ProtectionHistoryItem>> GetProtectionHistoryItems();
  Task<List<ProtectionHistoryItem>> GetProtectionHistoryItems( int count );
  Task<List<ProtectionHistoryItem>> GetProtectionHistoryItemsFrom( long itemId, int count );
  Task<List<ProtectionHistoryItem>> GetAllProtectionHistoryItems();
  Task<int> GetProtectionHistoryItemsCount();
  Task<List<ProtectionHistoryItem>> AddProtectionHistoryItems( IEnumerable<ProtectionHistoryPendingItem> items );
  Task ClearProtectionHistoryItems();
  Task<List<long>> GetOlderThanDateItemIds( DateTime olderThanDate );
  /// <summary>
  /// Takes both an item limit and a batch size and returns long ids in the form
  /// RemoveProtectionHistoryItems accepts.
  /// </summary>
  Task<List<long>> GetExcessItemIds( int itemLimit, int batchSize );
  Task RemoveProtectionHistoryItems( List<long> itemIds );
}
