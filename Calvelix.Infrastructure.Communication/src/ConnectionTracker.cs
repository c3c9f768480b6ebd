/*
 * Tracks which hub types each client key is connected to, plus a connection count per hub type,
 * and raises ClientDisconnected when a client loses its last hub. Add and remove run under one
 * lock, so the two dictionaries change together. The per-hub count goes up on every add. A
 * client's hub list keeps each type only once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Infrastructure.Communication.SignalR
{
    public class ConnectionTracker : IConnectionTracker
    {
        public event EventHandler<string> ClientDisconnected;

        private readonly object _sync = new object();
        /// <summary>
        /// Maps a client key to its distinct hub types. An entry exists only while that list is
        /// non-empty.
        /// </summary>
        private readonly ConcurrentDictionary<string, IReadOnlyCollection<Type>> _connectedClients = new ConcurrentDictionary<string, IReadOnlyCollection<Type>>();
        private readonly ConcurrentDictionary<Type, int> _connectionsPerHub = new ConcurrentDictionary<Type, int>();

        public void AddHubConnection(string clientKey, Type hubType)
        {
            lock (_sync)
            {
                // A second add of the same hub for the same client raises the count to 2, but
                // Distinct leaves the client's list unchanged.
                _connectionsPerHub.AddOrUpdate(hubType, _ => 1, (h, v) => v + 1);
                _connectedClients.AddOrUpdate(clientKey,
                    _ => new HashSet<Type>(Enumerable.Repeat(hubType, 1)),
                    (_, hubs) => hubs.Concat(FromOne(hubType)).Distinct().ToArray());
            }
        }

        public void RemoveHubConnection(string clientKey, Type hubType)
        {
            lock (_sync)
            {
                // Removing a hub type never added creates it with a count of 0, and Math.Max stops
                // the count from going below 0.
                _connectionsPerHub.AddOrUpdate(hubType, _ => 0, (h, v) => Math.Max(v - 1, 0));
                if (!_connectedClients.TryGetValue(clientKey, out var hubs))
                    return;

                hubs = hubs.Except(FromOne(hubType)).ToArray();

                if (hubs.Any())
                {
                    _connectedClients[clientKey] = hubs;
                }
                else if (_connectedClients.TryRemove(clientKey, out _))
                {
                    // This is raised while the lock is still held, so handlers run inside it.
                    RaiseClientDisconnected(clientKey);
                }
            }
        }

        public bool AnyConnectionWithHub(Type hubType)
        {
            lock (_sync)
            {
                return _connectionsPerHub.TryGetValue(hubType, out var connectionsCount) && connectionsCount > 0;
            }
        }

        private void RaiseClientDisconnected(string clientKey)
        {
            ClientDisconnected?.Invoke(this, clientKey);
        }

        private static IEnumerable<T> FromOne<T>(T value)
        {
            return Enumerable.Repeat(value, 1);
        }
    }
}
