/*
 * Exposes web content blocker operations on the service hub through the shared hub connection.
 * Queries go through Get<T> and return the hub's Result<T> unchanged. Commands go through Invoke.
 * Only applying settings returns a Result, and only that call passes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.WebContentBlocker.Hubs;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Infrastructure.Features.WebContentBlocker.Clients
{
    public class WebContentBlockerHubClient : IWebContentBlockerHubClient
    {
        private readonly IVpnHubConnection _vpnHubConnection;

        public WebContentBlockerHubClient(IVpnHubConnection vpnHubConnection)
        {
            _vpnHubConnection = vpnHubConnection;
        }

        public async Task<Result> ApplyWebContentBlockerSettings(WebContentBlockerSettings settings, string code)
        {
            // Passing CancellationToken.None explicitly means the caller cannot cancel this call.
            // The settings and code are sent together in one hub call.
            return await _vpnHubConnection.WebContentBlockerHub.Invoke(h => h.ApplyWebContentBlockerSettings(settings, code), CancellationToken.None);
        }

        public async Task<Result<WebContentBlockerSettings>> GetWebContentBlockerSettings()
        {
            // The type argument fixes the result type, and the Result is handed back without being
            // unwrapped or checked here.
            return await _vpnHubConnection.WebContentBlockerHub.Get<WebContentBlockerSettings>(h => h.GetWebContentBlockerSettings());
        }

        public async Task<Result<List<WebContentBlockerCategory>>> GetWebContentBlockerCategories()
        {
            return await _vpnHubConnection.WebContentBlockerHub.Get<List<WebContentBlockerCategory>>(h => h.GetWebContentBlockerCategories());
        }

        public async Task InitializeWebContentBlocker(WebContentBlockerSettings settings)
        {
            // This Invoke overload yields a plain Task, so callers get no Result to inspect,
            // unlike ApplyWebContentBlockerSettings.
            await _vpnHubConnection.WebContentBlockerHub.Invoke(h => h.InitializeWebContentBlocker(settings));
        }

        public async Task<Result<WebContentBlockerState>> GetWebContentBlockerState()
        {
            return await _vpnHubConnection.WebContentBlockerHub.Get<WebContentBlockerState>(h => h.GetWebContentBlockerState());
        }

        public async Task RestartWebContentBlocker()
        {
            await _vpnHubConnection.WebContentBlockerHub.Invoke(h => h.RestartWebContentBlocker());
        }

        public async Task UpdateWebContentBlockerDeviceName(string deviceName)
        {
            await _vpnHubConnection.WebContentBlockerHub.Invoke(h => h.UpdateWebContentBlockerDeviceName(deviceName));
        }

        public async Task SyncWebContentBlockerCategories()
        {
            // Only asks the hub to sync. Callers wanting the updated categories must call
            // GetWebContentBlockerCategories afterwards.
            await _vpnHubConnection.WebContentBlockerHub.Invoke(h => h.SyncWebContentBlockerCategories());
        }

        public async Task SyncWebContentBlockerSetting()
        {
            await _vpnHubConnection.WebContentBlockerHub.Invoke(h => h.SyncWebContentBlockerSetting());
        }
    }
}
