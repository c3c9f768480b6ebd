using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using TelleRen.Core.EndPointProtection.Options;

namespace TelleRen.Core.EndPointProtection.Connection
{
    public class EppConnection : IEppConnection
    {
        private readonly object _clientLock = new object();
        private readonly EppConnectionOptions _options;
        private readonly EppClient _client;

        public EppConnection(EppConnectionOptions options)
        {
            _options = options;

            /*
            * We use a non-default SDK directory since the default one requires AntivirusService to be ran as
            * admin the first time, so it can create a folder and file there. To avoid that, we use a known good directory
            */
            _client = new EppClient(options.SdkDirectory);
        }

        public EppClient Client => _client;
        
        /// <summary>
        /// Subscriptions go straight onto the SDK client and stay there as long as it lives.
        /// </summary>
        public event EventHandler Connected
        {
            add => Client.OnConnected += value;
            remove => Client.OnConnected -= value;
        }
        
        public event EventHandler Disconnected
        {
            add => Client.OnDisconnect += value;
            remove => Client.OnDisconnect -= value;
        }

        public bool IsConnected()
        {
            return Client.IsConnected();
        }

        public Task EnsureConnectedAsync()
        {
            // Connect blocks for up to the timeout, so it runs on the thread pool to let callers
            // await it.
            return Task.Run(() =>
            {
                // Fast path without the lock when already connected.
                if (Client.IsConnected())
                {
                    return;
                }

                // Serialises connects so concurrent callers never issue overlapping Connect calls
                // to the daemon.
                lock (_clientLock)
                {
                    // Things can change between Task start and lock is acquired
                    if (Client.IsConnected())
                    {
                        return;
                    }

                    // For example, a 30-second timeout is passed as 30000 milliseconds.
                    Client.Connect((int) _options.ConnectionTimeout.TotalMilliseconds);
                }
            });
        }
    }
}
