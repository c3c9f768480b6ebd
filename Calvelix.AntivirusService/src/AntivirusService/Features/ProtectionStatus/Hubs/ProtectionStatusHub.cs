/*
 * Gives hub clients protection status through MediatR. Reads go through ProtectionStatusQuery and
 * are copied into the contract's ProtectionStatusResponse. Turning all protections on is started
 * as a TurnOnAllProtectionsCommand without waiting for it.
 */
using MediatR;

using Calvelix.AntivirusService.Contracts.ProtectionStatus.Hubs;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;
using Calvelix.AntivirusService.Features.ProtectionStatus.Commands;
using Calvelix.AntivirusService.Features.ProtectionStatus.Queries;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Hubs;

public class ProtectionStatusHub : IProtectionStatusHubServer
{
    private readonly ISender _requestSender;

    public ProtectionStatusHub(ISender requestSender)
    {
        _requestSender = requestSender;
    }

    public async Task<ProtectionStatusResponse> GetProtectionStatus()
    {
        // A default cancellation token is passed, so the query cannot be cancelled from this call.
        var response = await _requestSender.Send(new ProtectionStatusQuery(), default);

        return new ProtectionStatusResponse
        {
            ProtectionState = response.ProtectionState,
            IsRealtimeProtectionOn = response.IsRealtimeProtectionOn,
            IsWebProtectionOn = response.IsWebProtectionOn,
            IsScheduledFullScanOn = response.IsScheduledFullScanOn,
            IsScheduledQuickScanOn = response.IsScheduledQuickScanOn,
            RealtimeProtectionStatus = response.RealtimeProtectionStatus,
            IsScanNeeded = response.IsScanNeeded,
            LastCompletedScanEndTime = response.LastCompletedScanEndTime
        };
    }

    public Task StartTurningOnAllProtections()
    {
        // The send is not awaited, so the hub call returns at once and the command's outcome is
        // not reported through this call's result.
        _requestSender.Send(new TurnOnAllProtectionsCommand()).Forget();
        return Task.CompletedTask;
    }
}
