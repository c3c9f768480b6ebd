using System;
using TelleRen.Core.EndPointProtection.Connection.Wrappers;
using TelleRen.Core.EndPointProtection.Exceptions;
using TelleRen.Core.EngineConnection.Options;

namespace TelleRen.Core.EndPointProtection.Connection;

/// <summary>
/// Holds the one engine client of the process and connects it on demand; a client that can no
/// longer connect is replaced by a new one from the factory.
/// </summary>
public class EppConnection : IEppConnection
{
    private readonly IEppClientFactory _clientFactory;
    private readonly EppConnectionOptions _options;
    private readonly object _lock = new object();
    private IEppClient? _client;

    public EppConnection(IEppClientFactory clientFactory, EppConnectionOptions options)
    {
        _clientFactory = clientFactory;
        _options = options;
    }

    public event EventHandler<IEppClient>? Connected;

    public event EventHandler<IEppClient>? Disconnected;

    public bool IsConnected()
    {
        return _client?.IsConnected() ?? false;
    }

    public IEppClient EnsureConnected()
    {
        // The lock keeps concurrent callers from connecting or replacing the client twice.
        lock (_lock)
        {
            if (_client is not null && _client.IsConnected())
            {
                return _client;
            }

            // A client that is merely disconnected is reconnected, not replaced; events are wired
            // only on a new client, so handlers are never doubled.
            if (_client is null || !_client.CanConnect)
            {
                _client?.Dispose();
                _client = _clientFactory.Create();
                _client.OnConnected += client => Connected?.Invoke(this, client);
                _client.OnDisconnected += client => Disconnected?.Invoke(this, client);
            }

            try
            {
                // Timeout in milliseconds; for example, 5 seconds gives 5000.
                _client.Connect((int)_options.ConnectionTimeout.TotalMilliseconds);
            }
            catch (Exception exception)
            {
                // Every failure becomes EppConnectionException, which is the only type the
                // connector retries.
                throw new EppConnectionException("Could not connect to the endpoint protection engine.", exception);
            }

            return _client;
        }
    }
}
