/*
 * Exposes the scheduled-scan operations of the antivirus hub connection, with one method per
 * ScheduledScanHub call. Lookups use Get and yield a typed Result. Changes such as create, update,
 * enable, disable, delay and startup configuration use Invoke and yield a plain Result. Most
 * methods pass their arguments through unchanged, but one packs loose arguments into a request
 * object and one unwraps a response wrapper. Nothing is cached between calls, so every lookup goes
 * to the hub.
 */
using System;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Hubs;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Responses;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class ScheduledScanClient : IScheduledScanClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public ScheduledScanClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public async Task<Result<DateTimeOffset?>> GetNextScheduleTime(int scheduledScanId)
    {
        return await _antivirusConnection.ScheduledScanHub.Get(h => h.GetNextScheduleTime(scheduledScanId));
    }

    public async Task<Result<bool>> AreAllScheduledScansDisabled()
    {
        return await _antivirusConnection.ScheduledScanHub.Get(h => h.AreAllScheduledScansDisabled());
    }

    /// <summary>
    /// The four loose arguments are packed into one HasOtherScheduledScansAtTimeRequest, so the hub
    /// receives a single object. For example, id 3 at 14:30 on Monday and Friday becomes
    /// ScheduledScanId 3, Hour 14, Minute 30 and Days holding those two values.
    /// </summary>
    public async Task<Result<bool>> HasOtherScheduledScansAtTime(int scheduledScanId, int hour, int minute, DayOfWeek[] days)
    {
        return await _antivirusConnection.ScheduledScanHub.Get(h => h.HasOtherScheduledScansAtTime(new HasOtherScheduledScansAtTimeRequest
            {
                ScheduledScanId = scheduledScanId,
                Hour = hour,
                Minute = minute,
                Days = days
            }));
    }

    public async Task<Result<ScheduledScanModel>> GetScheduledScan(int scheduledScanId)
    {
        return await _antivirusConnection.ScheduledScanHub.Get(h => h.GetScheduledScan(scheduledScanId));
    }

    /// <summary>
    /// The hub returns a response wrapper. ToResult maps a successful result to its ScheduledScans
    /// array, while a failed result keeps its reasons and no array is read from it.
    /// </summary>
    public async Task<Result<ScheduledScanModel[]>> GetScheduledScans()
    {
        return (await _antivirusConnection.ScheduledScanHub.Get(h => h.GetScheduledScans()))
            .ToResult(r => r.ScheduledScans);
    }

    public async Task<Result> CreateScheduledScan(CreateScheduledScanRequest request)
    {
        return await _antivirusConnection.ScheduledScanHub.Invoke(h => h.CreateScheduledScan(request));
    }

    public async Task<Result> UpdateScheduledScan(UpdateScheduledScanRequest request)
    {
        return await _antivirusConnection.ScheduledScanHub.Invoke(h => h.UpdateScheduledScan(request));
    }

    public async Task<Result> EnableScheduledScan(int scheduledScanId)
    {
        return await _antivirusConnection.ScheduledScanHub.Invoke(h => h.EnableScheduledScan(scheduledScanId));
    }

    public async Task<Result> DisableScheduledScan(int scheduledScanId)
    {
        return await _antivirusConnection.ScheduledScanHub.Invoke(h => h.DisableScheduledScan(scheduledScanId));
    }

    public async Task<Result> ConfigureStartup(bool shouldStartOnStartup)
    {
        return await _antivirusConnection.ScheduledScanHub.Invoke(h => h.ConfigureStartup(shouldStartOnStartup));
    }

    /// <summary>
    /// The delay is passed to the hub as a TimeSpan together with the scan id, and this method does
    /// not check it.
    /// </summary>
    public async Task<Result> DelayScheduledScan(int scheduledScanId, TimeSpan delay)
    {
        return await _antivirusConnection.ScheduledScanHub.Invoke(h => h.DelayScheduledScan(scheduledScanId, delay));
    }
}
