/*
 * Starts, stops and queries net protection, and re-raises its five service events (status,
 * blacklisted domain, file detection, invalid certificate, web content category match) as events
 * of this class with itself as sender. The connected client is created lazily: InitializeClient
 * asks the provider for it and registers Subscribe and Unsubscribe with it, and Execute, Get and
 * Initialize all reach it through GetOrCreate. Because handler wiring happens only inside
 * InitializeClient, no service event is forwarded until one of those paths has run.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;
using Calvelix.Utilities;

namespace TelleRen.Core.EndPointProtection.Clients;

public class NetProtectionEppClient : INetProtectionClient, INetProtectionNotifier
{
    public event EventHandler<InfoOnDomainBlacklisted> DomainBlacklisted;
    public event EventHandler<InfoOnFileDetected> FileDetected;
    public event EventHandler<InfoOnInvalidCertificate> InvalidCertificateDetected;
    public event EventHandler<ProtectionStatus> StatusChanged;
    public event EventHandler<InfoOnWebContentCategoryMatch> WebContentCategoryMatch;

    private readonly IConnectedClientProvider _connectedClientProvider;
    /// <summary>
    /// Holds the lazily created client; its factory also wires the event handlers.
    /// </summary>
    private readonly LazyAsync<ConnectedClient<INetProtection>> _client;

    public NetProtectionEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _connectedClientProvider = connectedClientProvider;
        _client = new LazyAsync<ConnectedClient<INetProtection>>(InitializeClient);
    }

    /// <summary>
    /// Callers that only want events and never start, stop or query must call this, or the handlers
    /// stay unregistered.
    /// </summary>
    public async Task Initialize()
    {
        // Only used to subscribe.
        await _client.GetOrCreate();
    }

    public async Task Start()
    {
        await Execute(c => c.StartProtection());
    }

    public async Task Stop()
    {
        await Execute(c => c.StopProtection());
    }

    public async Task<bool> IsOn()
    {
        return await Get(c => c.IsActive());
    }

    private Task<ConnectedClient<INetProtection>> InitializeClient()
    {
        var client = _connectedClientProvider.ForNetProtection();
        // The only place the five handlers are handed to the client; every += in Subscribe has a
        // matching -= in Unsubscribe, so a new event needs a line in both.
        client.WithConnectionActions(Subscribe, Unsubscribe);
        return Task.FromResult(client);
    }

    private void Subscribe(INetProtection client)
    {
        client.StatusChanged += OnStatusChanged;
        client.OnDomainBlacklisted += OnDomainBlacklisted;
        client.OnFileDetected += OnFileDetected;
        client.OnInvalidCertificate += OnInvalidCertificateDetected;
        client.OnWebContentCategoryMatch += OnWebContentCategoryMatched;
    }

    private void Unsubscribe(INetProtection client)
    {
        client.StatusChanged -= OnStatusChanged;
        client.OnDomainBlacklisted -= OnDomainBlacklisted;
        client.OnFileDetected -= OnFileDetected;
        client.OnInvalidCertificate -= OnInvalidCertificateDetected;
        client.OnWebContentCategoryMatch -= OnWebContentCategoryMatched;
    }

    private async Task Execute(Action<INetProtection> action)
    {
        var client = await _client.GetOrCreate();
        await client.Execute(action);
    }

    private async Task<T> Get<T>(Func<INetProtection, T> action)
    {
        var client = await _client.GetOrCreate();
        return await client.Get(action);
    }

    private void OnStatusChanged(object sender, ProtectionStatus e)
    {
        // Each handler re-raises with this as sender and drops the event when nothing is
        // subscribed.
        StatusChanged?.Invoke(this, e);
    }

    private void OnWebContentCategoryMatched(object sender, InfoOnWebContentCategoryMatch e)
    {
        WebContentCategoryMatch?.Invoke(this, e);
    }

    private void OnInvalidCertificateDetected(object sender, InfoOnInvalidCertificate e)
    {
        InvalidCertificateDetected?.Invoke(this, e);
    }

    private void OnFileDetected(object sender, InfoOnFileDetected e)
    {
        FileDetected?.Invoke(this, e);
    }

    private void OnDomainBlacklisted(object sender, InfoOnDomainBlacklisted e)
    {
        DomainBlacklisted?.Invoke(this, e);
    }
}
