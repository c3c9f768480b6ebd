/*
 * Turns launch and renew notifications arriving on the WSC hub of the antivirus connection into
 * ordinary .NET events. The constructor wires both hub client callbacks to private raisers, so
 * notifications can arrive as soon as the object exists.
 */
using System;
using System.Linq.Expressions;
using Calvelix.AntivirusService.Contracts.Hubs;
using Calvelix.Infrastructure.Utils;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies.Extensions;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public class WscClient : IWscClient
    {
        public WscClient(IAntivirusHubConnection antivirusConnection)
        {
            // Each Subscribe pairs a hub client member with the private method that raises the
            // matching event.
            antivirusConnection.WscHub.Subscribe(hubClient => hubClient.OnLaunch, RaiseLaunchRequested);
            antivirusConnection.WscHub.Subscribe(hubClient => hubClient.OnRenew, RaiseRenewRequested);
        }

        public event EventHandler OnLaunchRequested;

        public event EventHandler OnRenewRequested;

        private void RaiseLaunchRequested()
        {
            // If no handler is attached yet, the null-conditional call drops the notification
            // instead of throwing.
            OnLaunchRequested?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseRenewRequested()
        {
            OnRenewRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
