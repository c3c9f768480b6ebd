/*
 * Base for SignalR hubs that records each client in a shared connection tracker, keyed by the
 * client's Action header and the concrete hub type. Connect and reconnect add an entry and
 * disconnect removes it, each after the base handler completes. Derived hubs use SafeNotifyClients
 * to skip broadcasts when no client of their type is tracked.
 */
using Microsoft.AspNet.SignalR;
using NLog;
using Calvelix.Infrastructure.Communication.SignalR;
using Calvelix.Messaging;
using System;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Hubs
{
    public abstract class BaseHub<T> : Hub<T> where T : class
    {
        protected readonly ILogger Logger;
        protected readonly IEventAggregator EventAggregator;
        private readonly IConnectionTracker connectionTracker;

        protected BaseHub(IEventAggregator eventAggregator, IConnectionTracker connectionTracker)
        {
            // GetType() is the derived hub, so each subclass logs under its own name.
            Logger = LogManager.GetLogger(GetType().Name);
            EventAggregator = eventAggregator;
            this.connectionTracker = connectionTracker;
            EventAggregator.Subscribe(this, true);
        }


        public override async Task OnConnected()
        {
            await base.OnConnected();

            connectionTracker.AddHubConnection(Action(), GetType());
            Logger.Info("CLIENT CONNECTED: " + Context.ConnectionId);
        }

        public override async Task OnDisconnected(bool stopCalled)
        {
            await base.OnDisconnected(stopCalled);

            connectionTracker.RemoveHubConnection(Action(), GetType());
            Logger.Info("CLIENT DISCONNECTED: " + Context.ConnectionId);
        }

        public override async Task OnReconnected()
        {
            await base.OnReconnected();

            connectionTracker.AddHubConnection(Action(), GetType());
            Logger.Info("CLIENT RECONNECTED: " + Context.ConnectionId);
        }

        protected virtual void SafeNotifyClients(Action action)
        {
            // The hub type passed here matches the one registered in the connection handlers.
            if (connectionTracker.AnyConnectionWithHub(GetType()))
            {
                action();
            }
        }

        private string Action()
        {
            // nameof yields "Action"; a missing header becomes an empty string, never null.
            return Context.Headers[nameof(Enums.SignalRHeader.Action)] ?? "";
        }
    }
}
