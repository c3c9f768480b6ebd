/*
 * Exposes realtime protection operations to hub clients. Each call becomes a MediatR request that
 * is sent through ISender and awaited. The hub keeps no state of its own. Values come back to the
 * caller only from the status query and the start command.
 */
using System;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.RealtimeProtection.Commands;
using Calvelix.AntivirusService.Features.RealtimeProtection.Queries;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Hubs;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using MediatR;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Hubs;

public class RealtimeProtectionHub : IRealtimeProtectionHubServer
{
    private readonly ISender _requestSender;

    public RealtimeProtectionHub(ISender requestSender)
    {
        _requestSender = requestSender;
    }

    public async Task<RealtimeProtectionStatus> GetRealtimeProtectionStatus()
    {
        return await _requestSender.Send(new RealtimeProtectionStatusQuery());
    }

    public async Task<bool> StartOnAccessScanning()
    {
        var result = await _requestSender.Send(new TurnOnRealtimeProtectionCommand());

        // Only the WasSuccessful flag of the command result reaches the caller; the rest of the
        // result is dropped.
        return result.WasSuccessful;
    }

    public async Task StopOnAccessScanning()
    {
        await _requestSender.Send(new TurnOffRealtimeProtectionCommand());
    }

    public async Task Pause(TimeSpan pauseTime)
    {
        // The pause duration is forwarded as given; this method does no range check.
        await _requestSender.Send(new PauseRealtimeProtectionCommand { PauseTime = pauseTime });
    }

    public async Task ConfigureStartup(bool isFeatureEnabled)
    {
        await _requestSender.Send(new ConfigureRealtimeProtectionStartupCommand { ShouldStartRealtimeProtectionOnStartup = isFeatureEnabled });
    }
}
