/*
 * Exposes scheduled-scan queries and commands by forwarding each call to the ScheduledScanHub of
 * an injected antivirus hub connection. Queries go through the hub's Get, which hands back the hub
 * method's result, while commands go through Invoke and return only a completed task. The class
 * keeps no state of its own beyond the connection, so calls need no particular order and each one
 * reads ScheduledScanHub afresh.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Responses;
using Calvelix.Infrastructure.Communication.SignalR.Connections;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public class ScheduledScanClient : IScheduledScanClient
    {
        /// <summary>
        /// Sole dependency, shared by every method and set once in the constructor.
        /// </summary>
        private readonly IAntivirusHubConnection _antivirusConnection;

        public ScheduledScanClient(IAntivirusHubConnection antivirusConnection)
        {
            _antivirusConnection = antivirusConnection;
        }

        public async Task<bool> HasScheduledScans()
        {
            return await _antivirusConnection.ScheduledScanHub.Get(hub => hub.HasScheduledScans());
        }

        public async Task<bool> AllScheduledScansDisabled()
        {
            return await _antivirusConnection.ScheduledScanHub.Get(hub => hub.AllScheduledScansDisabled());
        }

        /// <summary>
        /// Packs the four arguments into one HasOtherScheduledScanAtTimeQuery so the hub method
        /// takes a single object; the days array goes into the query as given.
        /// </summary>
        public async Task<bool> HasOtherScheduledScansAtTime(int scheduledScanId, int hour, int minute,
            DayOfWeek[] days)
        {
            return await _antivirusConnection.ScheduledScanHub.Get(hub =>
                hub.HasOtherScheduledScansAtTime(new HasOtherScheduledScanAtTimeQuery
                {
                    ScheduledScanId = scheduledScanId,
                    Hour = hour,
                    Minute = minute,
                    Days = days
                }));
        }

        public async Task<ScheduledScanModel> GetScheduledScan(int scheduledScanId)
        {
            return await _antivirusConnection.ScheduledScanHub.Get(hub => hub.GetScheduledScan(scheduledScanId));
        }

        /// <summary>
        /// The hub answers with a wrapper object rather than an array, so this method unwraps it
        /// and returns only its ScheduledScans property.
        /// </summary>
        public async Task<ScheduledScanModel[]> GetScheduledScans()
        {
            var result = await _antivirusConnection.ScheduledScanHub.Get(hub => hub.GetScheduledScans());
            return result.ScheduledScans;
        }


        /// <summary>
        /// Commands from here down use Invoke instead of Get and give the caller no result.
        /// </summary>
        public async Task CreateScheduledScan(CreateScheduledScanRequest request)
        {
            await _antivirusConnection.ScheduledScanHub.Invoke(hub => hub.CreateScheduledScan(request));
        }

        public async Task UpdateScheduledScan(UpdateScheduledScanRequest request)
        {
            await _antivirusConnection.ScheduledScanHub.Invoke(hub => hub.UpdateScheduledScan(request));
        }

        public async Task EnableScheduledScan(int scheduledScanId)
        {
            await _antivirusConnection.ScheduledScanHub.Invoke(hub => hub.EnableScheduledScan(scheduledScanId));
        }

        public async Task DisableScheduledScan(int scheduledScanId)
        {
            await _antivirusConnection.ScheduledScanHub.Invoke(hub => hub.DisableScheduledScan(scheduledScanId));
        }

        /// <summary>
        /// The public name differs from the hub method, DeleteScheduledScan, but the id is passed
        /// through unchanged.
        /// </summary>
        public async Task DeleteSchedule(int scheduleId)
        {
            await _antivirusConnection.ScheduledScanHub.Invoke(hub => hub.DeleteScheduledScan(scheduleId));
        }
    }
}
