/*
 * Reads the overall protection status and asks the service to start turning on all protections,
 * each through one call to the protection status hub.
 */
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Hubs;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class ProtectionStatusClient : IProtectionStatusClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public ProtectionStatusClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public async Task<Result<ProtectionStatusResponse>> GetProtectionStatus()
    {
        return await _antivirusConnection.ProtectionStatusHub.Get(h => h.GetProtectionStatus());
    }

    /// <summary>
    /// The Result from Invoke is awaited but dropped, so callers learn of neither success nor
    /// failure.
    /// </summary>
    public async Task StartTurningOnAllProtections()
    {
        await _antivirusConnection.ProtectionStatusHub.Invoke(h => h.StartTurningOnAllProtections());
    }
}
