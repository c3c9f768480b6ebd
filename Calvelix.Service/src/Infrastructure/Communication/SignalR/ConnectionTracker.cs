/*
 * Tracks SignalR hub connections two ways: a counter per hub type, and the set of hub types per
 * client key. Both are updated together under one lock. When a client's last hub type is removed,
 * its entry is dropped and ClientDisconnected fires with that key.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Infrastructure.Communication.SignalR
{
    public class ConnectionTracker : IConnectionTracker
    {
        /// <summary>
        /// Keeps the two dictionaries consistent with each other; each is concurrent on its own,
        /// but paired updates need this lock.
        /// </summary>
        private readonly object _updatingHubConnection = new object();

        private readonly ConcurrentDictionary<string, IReadOnlyCollection<Type>> _clientConnections
            = new ConcurrentDictionary<string, IReadOnlyCollection<Type>>();

        /// <summary>
        /// Counts Add calls minus Remove calls per hub type, never below zero.
        /// </summary>
        private readonly ConcurrentDictionary<Type, int> _hubConnections = new ConcurrentDictionary<Type, int>();

        
        public event EventHandler<string> ClientDisconnected;

        public void AddHubConnection(string clientKey, Type hubType)
        {
            lock (_updatingHubConnection)
            {
                _hubConnections.AddOrUpdate(hubType, _ => 1, (_, counter) => ++counter);
                // Re-adding a type the client already has is de-duplicated, so the client keeps
                // one entry for it.
                _clientConnections.AddOrUpdate(clientKey,
                    _ => new HashSet<Type>(Enumerable.Repeat(hubType, 1)),
                    (_, existingConnections) => existingConnections.Concat(Repeat(hubType)).Distinct().ToArray());
            }
        }

        public void RemoveHubConnection(string clientKey, Type hubType)
        {
            lock (_updatingHubConnection)
            {
                _hubConnections.AddOrUpdate(hubType, _ => 0, (_, counter) => Math.Max(--counter, 0));
                if (!_clientConnections.TryGetValue(clientKey, out var existingConnections))
                {
                    return;
                }

                // E.g. {A, B} minus A leaves {B}, which is stored back.
                existingConnections = existingConnections.Except(Repeat(hubType)).ToArray();
                if (existingConnections.Any())
                {
                    _clientConnections[clientKey] = existingConnections;
                    return;
                }

                // Reached only when no hub types remain for the client; event handlers run while
                // the lock is still held.
                if (_clientConnections.TryRemove(clientKey, out _))
                {
                    OnClientDisconnected(clientKey);
                }
            }
        }

        public bool AnyConnectionWithHub(Type hubType)
        {
            lock (_updatingHubConnection)
            {
                // Unknown hub types and zero counters both mean no connection.
                return _hubConnections.TryGetValue(hubType, out var connectionsCount) && connectionsCount > 0;
            }
        }

        private void OnClientDisconnected(string clientKey)
        {
            ClientDisconnected?.Invoke(this, clientKey);
        }

        private static IEnumerable<T> Repeat<T>(T element)
        {
            return Enumerable.Repeat(element, 1);
        }
    }
}
