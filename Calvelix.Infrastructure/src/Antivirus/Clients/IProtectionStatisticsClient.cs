/*
 * Requests a statistics refresh and reads the current protection statistics through separate
 * calls.
 */
using Calvelix.AntivirusService.Contracts.ProtectionStatistics.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IProtectionStatisticsClient
{
    Task<Result> RefreshStatistics();
    Task<Result<ProtectionStatisticsResponse>> GetCurrentStatistics();
}
