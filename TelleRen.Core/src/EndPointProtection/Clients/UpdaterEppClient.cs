using System;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// Reads update state, starts updates, and reports completion through an event that survives
/// reconnects.
/// </summary>
public class UpdaterEppClient : IUpdaterClient, IUpdaterNotifier
{
    private readonly ConnectedClient<IUpdater> _client;

    public UpdaterEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _client = connectedClientProvider.ForUpdater();
        // Each reconnect brings a new updater object, and this puts the handler on it.
        _client.WithConnectionActions(Subscribe, Unsubscribe);
    }

    public event EventHandler<UpdateResult> UpdateFinished;

    public async Task<bool> IsUpdating()
    {
        return await _client.Get(c => c.IsUpdateRunning());
    }

    public async Task<DateTime> GetLastSuccessfulUpdateTime()
    {
        return await _client.Get(c => c.LastSuccessfulUpdate());
    }

    /// <summary>
    /// An update that is not forced lets the engine skip definitions it already has.
    /// </summary>
    public async Task Update(string updateServer)
    {
        // Completion is reported through UpdateFinished.
        await _client.Execute(c => c.StartUpdate(updateServer, false));
    }

    private void Subscribe(IUpdater updater)
    {
        updater.UpdateFinished += OnUpdateFinished;
    }

    private void Unsubscribe(IUpdater updater)
    {
        updater.UpdateFinished -= OnUpdateFinished;
    }

    private void OnUpdateFinished(object sender, UpdateResult e)
    {
        UpdateFinished?.Invoke(this, e);
    }
}
