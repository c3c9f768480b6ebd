/*
 * Asks the protection statistics hub to refresh its statistics and reads the current statistics
 * back, each in one awaited hub call.
 */
using Calvelix.AntivirusService.Contracts.ProtectionStatistics.Hubs;
using Calvelix.AntivirusService.Contracts.ProtectionStatistics.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class ProtectionStatisticsClient : IProtectionStatisticsClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public ProtectionStatisticsClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    /// <summary>
    /// It returns no figures, and reading them takes a separate GetCurrentStatistics call.
    /// </summary>
    public async Task<Result> RefreshStatistics()
    {
        return await _antivirusConnection.ProtectionStatisticsHub.Invoke(h => h.RefreshStatistics());
    }

    public async Task<Result<ProtectionStatisticsResponse>> GetCurrentStatistics()
    {
        return await _antivirusConnection.ProtectionStatisticsHub.Get(h => h.GetCurrentStatistics());
    }
}
