using System;
using System.Threading.Tasks;
using MessageRpc.Net;
using TelleRen.Core.EndPointProtection.Connection.Messengers;
using TelleRen.Core.EndPointProtection.Connection.Wrappers;

namespace TelleRen.Core.EndPointProtection.Connection;

/// <summary>
/// Wraps one engine feature. Every call first makes sure the engine is connected; the feature
/// object is made anew for each connected client, and the connection actions run on it when it is
/// made and when its client disconnects.
/// </summary>
public class ConnectedClient<T> where T : class
{
    private readonly IEppConnection _connection;
    private readonly Func<IMessenger, T> _clientFactory;
    private readonly object _lock = new object();

    private IEppClient? _boundClient;
    private IEppMessenger<T>? _messenger;
    private Action<T>? _onConnected;
    private Action<T>? _onDisconnected;

    public ConnectedClient(IEppConnection connection, Func<IMessenger, T> clientFactory)
    {
        _connection = connection;
        _clientFactory = clientFactory;
        _connection.Connected += (_, client) => Bind(client);
        _connection.Disconnected += (_, client) => Unbind(client);
    }

    /// <summary>
    /// The first action runs at once if the engine is connected, and again after each reconnect;
    /// the second runs when the connection it was made on goes down.
    /// </summary>
    public void WithConnectionActions(Action<T> onConnected, Action<T> onDisconnected)
    {
        IEppMessenger<T>? messenger;
        lock (_lock)
        {
            _onConnected = onConnected;
            _onDisconnected = onDisconnected;
            messenger = _messenger;
        }

        if (messenger is not null)
        {
            onConnected(messenger.Client);
        }
        else if (_connection.IsConnected())
        {
            Bind(_connection.EnsureConnected());
        }
    }

    public Task<TReturn> Get<TReturn>(Func<T, TReturn> action)
    {
        return Task.Run(() => GetMessenger().Get(action));
    }

    public Task Execute(Action<T> action)
    {
        return Task.Run(() => GetMessenger().ExecuteWithoutUac(action));
    }

    public Task ExecuteWithUac(Action<T> action)
    {
        return Task.Run(() => GetMessenger().ExecuteWithUac(action));
    }

    private IEppMessenger<T> GetMessenger()
    {
        return Bind(_connection.EnsureConnected());
    }

    private IEppMessenger<T> Bind(IEppClient client)
    {
        lock (_lock)
        {
            if (_messenger is not null && ReferenceEquals(_boundClient, client))
            {
                return _messenger;
            }

            _messenger = new EppMessenger<T>(_clientFactory(client.Messenger));
            _boundClient = client;
            _onConnected?.Invoke(_messenger.Client);
            return _messenger;
        }
    }

    private void Unbind(IEppClient client)
    {
        lock (_lock)
        {
            if (_messenger is null || !ReferenceEquals(_boundClient, client))
            {
                return;
            }

            _onDisconnected?.Invoke(_messenger.Client);
            _messenger = null;
            _boundClient = null;
        }
    }
}
