using System;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// Turns script scanning on or off and re-raises the engine's script-scan alerts.
/// </summary>
public class AmsiEppClient : IAmsiClient, IAmsiNotifier
{
    private readonly ConnectedClient<IAmsi> _client;

    public AmsiEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _client = connectedClientProvider.ForAmsi();
        // Subscription goes through the connected client. This constructor never touches an IAmsi
        // directly.
        _client.WithConnectionActions(Subscribe, Unsubscribe);
    }

    public event EventHandler<AmsiAlert> AmsiAlert;

    public async Task<bool> IsOn()
    {
        return await _client.Get(c => c.IsActive());
    }

    public async Task Start()
    {
        await _client.Execute(c => c.Start());
    }

    public async Task Stop()
    {
        await _client.Execute(c => c.Stop());
    }

    private void Subscribe(IAmsi amsi)
    {
        amsi.OnAlert += OnAlert;
    }

    private void Unsubscribe(IAmsi amsi)
    {
        amsi.OnAlert -= OnAlert;
    }

    private void OnAlert(object sender, AmsiAlert e)
    {
        // Re-raised with this client as sender. An alert that arrives with no subscriber is
        // dropped.
        AmsiAlert?.Invoke(this, e);
    }
}
