/*
 * Exposes scheduled-scan operations to hub clients by turning each call's request or arguments
 * into a MediatR query or command, sending it and passing the handler's result back unchanged. The
 * only state is the injected mediator, which every method uses. Validation, storage and scheduling
 * are left to the handlers, so no method here checks its input or orders its calls.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Hubs;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Responses;
using ScheduledScanCommands = Calvelix.AntivirusService.Features.ScheduledScans.Commands;
using ScheduledScanQueries = Calvelix.AntivirusService.Features.ScheduledScans.Queries;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Hubs;

public class ScheduledScanHub(IMediator mediator) : IScheduledScanHubServer
{
    private readonly IMediator _mediator = mediator;

    public async Task<bool> AreAllScheduledScansDisabled()
    {
        var request = new ScheduledScanQueries.AreAllScheduledScansDisabledQuery();
        return await _mediator.Send(request);
    }

    /// <summary>
    /// The scan's own id travels with the hour, minute and days, so the handler has what it needs
    /// to decide which scans count as "other" at that time.
    /// </summary>
    public async Task<bool> HasOtherScheduledScansAtTime(HasOtherScheduledScansAtTimeRequest request)
    {
        var query = new ScheduledScanQueries.HasOtherScheduledScanAtTimeQuery
        {
            ScheduledScanId = request.ScheduledScanId,
            Hour = request.Hour,
            Minute = request.Minute,
            Days = request.Days
        };
        return await _mediator.Send(query);
    }

    public async Task<ScheduledScanModel> GetScheduledScan(int scheduledScanId)
    {
        var request = new ScheduledScanQueries.GetScheduledScanQuery() { Id = scheduledScanId };
        return await _mediator.Send(request);
    }

    public async Task<GetScheduledScansResponse> GetScheduledScans()
    {
        var request = new ScheduledScanQueries.GetScheduledScansQuery();
        return await _mediator.Send(request);
    }

    public async Task CreateScheduledScan(CreateScheduledScanRequest request)
    {
        // Only type, days, hour and minute are copied; no id is set, so the handler is left to
        // give the new scan its identity.
        var command = new ScheduledScanCommands.CreateScheduledScanCommand
        {
            Type = request.Type,
            Days = request.Days,
            Hour = request.Hour,
            Minute = request.Minute,
        };
        await _mediator.Send(command);
    }

    public async Task UpdateScheduledScan(UpdateScheduledScanRequest request)
    {
        // The request's ScheduledScanId becomes the command's Id, and the other fields are copied
        // one to one.
        var command = new ScheduledScanCommands.UpdateScheduledScanCommand
        {
            Id = request.ScheduledScanId,
            Type = request.Type,
            Days = request.Days,
            Hour = request.Hour,
            Minute = request.Minute
        };
        await _mediator.Send(command);
    }

    /// <summary>
    /// Enabling and disabling map to the TurnOn and TurnOff commands, keyed only by the schedule
    /// id.
    /// </summary>
    public async Task EnableScheduledScan(int scheduleId)
    {
        var command = new ScheduledScanCommands.TurnOnScheduledScanCommand() { Id = scheduleId };
        await _mediator.Send(command);
    }

    public async Task DisableScheduledScan(int scheduleId)
    {
        var command = new ScheduledScanCommands.TurnOffScheduledScanCommand() { Id = scheduleId };
        await _mediator.Send(command);
    }

    /// <summary>
    /// Not async: the task from Send is returned as is, so the caller's await observes the
    /// command's completion and any fault directly.
    /// </summary>
    public Task ConfigureStartup(bool shouldStartOnStartup)
    {
        var command = new ScheduledScanCommands.ConfigureScheduledScansStartupCommand()
        {
            ShouldStartScheduledScansOnStartup = shouldStartOnStartup
        };

        return _mediator.Send(command);
    }

    public async Task DelayScheduledScan(int scheduleId, TimeSpan delay)
    {
        // The delay is passed on as a span of time; turning it into a point in time is left to the
        // handler.
        var command = new ScheduledScanCommands.DelayScheduledScanCommand() { Id = scheduleId, Delay = delay };
        await _mediator.Send(command);
    }

    /// <summary>
    /// The result is nullable, and null is passed to the caller as is.
    /// </summary>
    public async Task<DateTimeOffset?> GetNextScheduleTime(int scheduledScanId)
    {
        var request = new ScheduledScanQueries.NextScheduleTimeQuery() { ScheduledScanId = scheduledScanId };
        return await _mediator.Send(request);
    }
}
