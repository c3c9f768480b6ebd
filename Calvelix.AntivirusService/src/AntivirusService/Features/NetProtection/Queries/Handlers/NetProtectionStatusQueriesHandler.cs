/*
 * One handler class answers two MediatR queries by reading INetProtectionScanner. It awaits
 * IsInitialized to report whether initialization has finished, and it converts the scanner's
 * current Status to the contract model with NetProtectionModelMapper.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.AntivirusService.Features.NetProtection.Mappers;
using TelleRen.Core.Contracts.NetProtection;

namespace Calvelix.AntivirusService.Features.NetProtection.Queries.Handlers;

public class NetProtectionStatusQueriesHandler :
    IRequestHandler<NetProtectionStatusQuery, NetProtectionStatus>,
    IRequestHandler<IsNetProtectionInitializedQuery, bool>
{
    private readonly INetProtectionScanner _netProtectionScanner;
    
    public NetProtectionStatusQueriesHandler(INetProtectionScanner netProtectionScanner)
    {
        _netProtectionScanner = netProtectionScanner;
    }

    public async Task<bool> Handle(IsNetProtectionInitializedQuery request, CancellationToken cancellationToken)
    {
        return await _netProtectionScanner.IsInitialized();
    }

    /// <summary>
    /// Status is read synchronously and wrapped in a completed task, so an exception from the
    /// getter or the mapper is thrown directly to the caller instead of inside the returned task.
    /// </summary>
    public Task<NetProtectionStatus> Handle(NetProtectionStatusQuery request, CancellationToken cancellationToken)
    {
        var status = NetProtectionModelMapper.ToExternal(_netProtectionScanner.Status);
        return Task.FromResult(status);
    }
}
