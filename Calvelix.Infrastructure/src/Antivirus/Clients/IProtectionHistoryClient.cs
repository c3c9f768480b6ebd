/*
 * Reads protection history all at once, limited to count items, or as count items taken from
 * fromId onward; it can also count or clear the history.
 */
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IProtectionHistoryClient
{
    Task<Result<GetProtectionHistoryItemsResponse>> GetAllProtectionHistoryItems();
    Task<Result<GetProtectionHistoryItemsResponse>> GetProtectionHistoryItems(int count);
    Task<Result<GetProtectionHistoryItemsResponse>> GetProtectionHistoryItemsFrom(long fromId, int count);
    Task<Result<int>> GetProtectionHistoryItemsCount();
    Task<Result> ClearProtectionHistoryItems();
}
