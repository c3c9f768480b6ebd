/*
 * Puts IUpdaterClient on top of the endpoint-protection updater. Each method goes through the
 * connected client from the provider, which runs one updater call inside Using and returns a Task.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;

namespace TelleRen.Core.EndPointProtection.Clients {
    
	public class UpdaterEppClient : IUpdaterClient
	{
		private readonly ConnectedClient<Dalrotia.EndpointProtection.IUpdater> _connectedClient;
		
		public UpdaterEppClient(IConnectedClientProvider connectedClientProvider)
		{
			_connectedClient = connectedClientProvider.ForUpdater();
		}

		public Task<bool> IsUpdating() =>
			_connectedClient.Using(updater => updater.IsUpdateRunning());

		public Task<DateTime> GetLastSuccessfulUpdateTime() =>
			_connectedClient.Using(updater => updater.LastSuccessfulUpdate());

		/// <summary>
		/// Calls StartUpdate with false. UpdateForce differs only by passing true.
		/// </summary>
		public Task Update(string updateServer) =>
			_connectedClient.Using(updater => updater.StartUpdate(updateServer, false));

		public Task UpdateForce(string updateServer) =>
			_connectedClient.Using(updater => updater.StartUpdate(updateServer, true));
	}
}
