/*
 * Base class for SignalR hubs that logs connection lifecycle events and records each connection in
 * a shared tracker, keyed by a launch id header and the concrete hub type. Derived hubs send to
 * clients through SafeNotifyClients, which runs the send only when the tracker reports a
 * connection for that hub type. Each hub also subscribes itself to the event aggregator when it is
 * constructed.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using NLog;
using Calvelix.Infrastructure.Communication.SignalR;
using Calvelix.Messaging;

namespace Calvelix.Service.Hubs
{
    public abstract class VpnBaseHub<T> : Hub<T> where T : class
    {
        protected readonly ILogger Logger;
        protected readonly IEventAggregator EventAggregator;
        private readonly IConnectionTracker connectionTracker;

        protected VpnBaseHub(IEventAggregator eventAggregator, IConnectionTracker connectionTracker)
        {
            Logger = LogManager.GetLogger(GetType().Name);
            EventAggregator = eventAggregator;
            this.connectionTracker = connectionTracker;
            EventAggregator.Subscribe(this, true);
        }

        public override async Task OnConnected()
        {
            await base.OnConnected();

            connectionTracker.AddHubConnection(GetLaunchId(), GetType());

            Logger.Info("New connection made: " + Context.ConnectionId);
        }

        public override async Task OnDisconnected(bool stopCalled)
        {
            await base.OnDisconnected(stopCalled);
            
            connectionTracker.RemoveHubConnection(GetLaunchId(), GetType());

            Logger.Info("Connection disconnected: " + Context.ConnectionId);
        }

        public override async Task OnReconnected()
        {
            await base.OnReconnected();

            connectionTracker.AddHubConnection(GetLaunchId(), GetType());

            Logger.Info("Reconnected to: " + Context.ConnectionId);
        }

        protected virtual void SafeNotifyClients(Action action)
        {
            if (connectionTracker.AnyConnectionWithHub(GetType()))
            {
                action();
            }
        }

        private string GetLaunchId()
        {
            // A missing launch id header becomes an empty string, so such connections are still
            // tracked, all under the same empty key.
            return Context.Headers[InfrastructureConstants.LaunchIdProcessHeaderKey] ?? string.Empty;
        }
    }
}
