/*
 * Contract to ask for a statistics refresh and to read the current statistics, both asynchronous.
 */
using Calvelix.AntivirusService.Contracts.ProtectionStatistics.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionStatistics.Hubs;

public interface IProtectionStatisticsHubServer {
    Task RefreshStatistics();
    Task<ProtectionStatisticsResponse> GetCurrentStatistics();
}
