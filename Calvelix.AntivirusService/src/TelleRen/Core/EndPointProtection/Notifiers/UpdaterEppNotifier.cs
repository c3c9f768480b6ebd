/*
 * Passes updater status and update-finished events from a connected client through to this
 * notifier's own events, subscribing in OnConnected once the provider supplies the updater.
 */
using Dalrotia.EndpointProtection;
using TelleRen.Core.EndPointProtection.Connection;
using System;

namespace TelleRen.Core.EndPointProtection.Notifiers
{
    public class UpdaterEppNotifier : IUpdaterNotifier
    {
        public event EventHandler<UpdateStatus> StatusChanged;
        public event EventHandler<UpdateResult> UpdateFinished;

        public UpdaterEppNotifier(IConnectedClientProvider clientProvider)
        {
            clientProvider.ForUpdater()
                .OnceConnected(OnConnected);
        }

        private void OnConnected(IUpdater updater)
        {
            // Unsubscribing first prevents duplicate forwarding if OnConnected is invoked again
            // for the same updater instance.
            updater.StatusChanged -= OnStatusChanged;
            updater.StatusChanged += OnStatusChanged;
            updater.UpdateFinished -= OnUpdateFinished;
            updater.UpdateFinished += OnUpdateFinished;
        }

        /// <summary>
        /// Subscribers receive this notifier as sender, not the updater.
        /// </summary>
        private void OnStatusChanged(object sender, UpdateStatus args) => StatusChanged?.Invoke(this, args);
        private void OnUpdateFinished(object sender, UpdateResult args) => UpdateFinished?.Invoke(this, args);
    }
}
