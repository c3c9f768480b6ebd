/*
 * Reads and clears protection history through the protection history hub. Items can be fetched all
 * at once, limited to a count, or as count items starting from a given id. Each call forwards its
 * arguments unchanged and returns the hub's response inside a Result.
 */
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Hubs;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class ProtectionHistoryClient : IProtectionHistoryClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public ProtectionHistoryClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public async Task<Result<GetProtectionHistoryItemsResponse>> GetAllProtectionHistoryItems()
    {
        return await _antivirusConnection.ProtectionHistoryHub.Get(h => h.GetAllProtectionHistoryItems());
    }

    public async Task<Result<GetProtectionHistoryItemsResponse>> GetProtectionHistoryItems(int count)
    {
        return await _antivirusConnection.ProtectionHistoryHub.Get(h => h.GetProtectionHistoryItems(count));
    }

    /// <summary>
    /// fromId and count are not range-checked here, so zero or negative values reach the hub as
    /// given.
    /// </summary>
    public async Task<Result<GetProtectionHistoryItemsResponse>> GetProtectionHistoryItemsFrom(long fromId, int count)
    {
        return await _antivirusConnection.ProtectionHistoryHub.Get(h => h.GetProtectionHistoryItemsFrom(fromId, count));
    }

    public async Task<Result<int>> GetProtectionHistoryItemsCount()
    {
        return await _antivirusConnection.ProtectionHistoryHub.Get(h => h.GetProtectionHistoryItemsCount());
    }

    /// <summary>
    /// Uses Invoke, so only success or failure comes back.
    /// </summary>
    public async Task<Result> ClearProtectionHistoryItems()
    {
        return await _antivirusConnection.ProtectionHistoryHub.Invoke(h => h.ClearProtectionHistoryItems());
    }
}
