/*
 * Fetches the antivirus feature status, wrapped in a FluentResults Result.
 */
using Calvelix.AntivirusService.Contracts.Diagnostics.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IAntivirusDiagnosticsClient
{
    Task<Result<FeatureStatus>> GetFeatureStatus();
}
