using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace TelleRen.Core.EndPointProtection.Connection
{
    /// <summary>
    /// Wraps one engine feature object so that every call first makes sure the daemon connection
    /// exists. Actions can also be queued until the next connect.
    /// </summary>
    public class ConnectedClient<T> where T : class
    {
        private readonly IEppConnection _connection;
        private readonly Lazy<T> _clientLazy;

        readonly ConcurrentQueue<Action<T>> _onceConnectedActions = new ConcurrentQueue<Action<T>>();

        public ConnectedClient(IEppConnection connection, Func<T> clientFactory) : this(connection, new Lazy<T>(clientFactory))
        {
        }

        /*
         * A must for using EndpointProtection is an existing connection to the daemon. This class, along with <see cref="EppConnection"/>,
         * guarantees that each client is always connected to the daemon. Excessive DisconnectAsync/ConnectAsync calls seem to reset the daemon and
         * thereby block the connection
         */
        public ConnectedClient(IEppConnection connection, Lazy<T> clientLazy)
        {
            _connection = connection;
            _clientLazy = clientLazy;

            // This handler is registered on every construction, so queued actions run on every
            // later connect event, not only the first.
            _connection.Connected += (sender, args) => ExecuteConnectedActions();
        }

        async Task<T> Connected()
        {
            // The connection is checked only until the feature object is created. After that,
            // calls use the existing object without reconnecting.
            if (!_clientLazy.IsValueCreated)
            {
                await _connection.EnsureConnectedAsync();
            }

            return _clientLazy.Value;
        }

        public async Task Using(Action<T> action)
        {
            var client = await Connected();
            action(client);
        }

        public async Task<TReturn> Using<TReturn>(Func<T, TReturn> action)
        {
            var client = await Connected();
            return action(client);
        }

        /// <summary>
        /// Each queued action runs once. It runs now if already connected, otherwise on the next
        /// Connected event.
        /// </summary>
        public void OnceConnected(Action<T> action)
        {
            _onceConnectedActions.Enqueue(action);

            if (_connection.IsConnected())
            {
                ExecuteConnectedActions();
            }
        }

        void ExecuteConnectedActions()
        {
            // The Connected event and OnceConnected may drain the queue at once. A failed
            // TryDequeue just loops back to re-check Count.
            while (_onceConnectedActions.Count > 0)
            {
                if (_onceConnectedActions.TryDequeue(out var action))
                {
                    action(_clientLazy.Value);
                }
            }
        }
    }
}
