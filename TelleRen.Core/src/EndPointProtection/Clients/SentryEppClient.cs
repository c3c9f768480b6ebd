using System;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// Re-raises the engine's Sentry detections with this wrapper as sender.
/// </summary>
public class SentryEppClient : ISentryNotifier
{
    private readonly ConnectedClient<ISentryProtection> _client;

    public SentryEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _client = connectedClientProvider.ForSentryProtection();
        // Each connection gets its own Sentry object, so the handler is put on again after every
        // reconnect.
        _client.WithConnectionActions(Subscribe, Unsubscribe);
    }

    public event EventHandler<SentryDetection> SentryDetection;

    private void Subscribe(ISentryProtection sentry)
    {
        sentry.OnDetection += OnDetection;
    }

    private void Unsubscribe(ISentryProtection sentry)
    {
        sentry.OnDetection -= OnDetection;
    }

    /// <summary>
    /// Handlers attached to SentryDetection survive reconnects.
    /// </summary>
    private void OnDetection(object sender, SentryDetection e)
    {
        SentryDetection?.Invoke(this, e);
    }
}
