using System.Threading.Tasks;
using FluentResults;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Infrastructure.Features.VpnConnection.Clients;

/// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
public interface IVpnConnectionStatisticsClient
{
    /// <summary>
    /// Statistics come back as a Result. HubMethodCallException may still be thrown, so callers
    /// handle both.
    /// </summary>
    Task<Result<VpnConnectionStatisticsResponse>> GetVpnConnectionStatistics();
}
