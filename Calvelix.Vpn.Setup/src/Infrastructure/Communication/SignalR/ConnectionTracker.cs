/*
 * Keeps two views of live hub connections: for each client key, the set of hub types it holds, and
 * for each hub type, a count of connections. Every read and write takes one shared lock, so the
 * two dictionaries always change together. Adding raises the hub's count and puts the type in the
 * client's set. Removing lowers the count, never below zero, and takes the type out of the set.
 * When a client's last hub goes, its entry is dropped and ClientDisconnected is raised.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Infrastructure.Communication.SignalR
{
    /// <summary>
    /// Represents class that tracks which connections have which hubs.
    /// </summary>
    public class ConnectionTracker : IConnectionTracker
    {
        private readonly object _lockObject = new object();
        /// <summary>
        /// The first add stores a HashSet and later adds replace it with a distinct array, so a hub
        /// type appears at most once per client.
        /// </summary>
        private readonly ConcurrentDictionary<string, IReadOnlyCollection<Type>> _clientToHubMapping = new ConcurrentDictionary<string, IReadOnlyCollection<Type>>();
        private readonly ConcurrentDictionary<Type, int> _hubToConnectionCounts = new ConcurrentDictionary<Type, int>();

        /// <inheritdoc/>
        public event EventHandler<string> ClientDisconnected;

        /// <inheritdoc/>
        public void AddHubConnection(string clientKey, Type hubType)
        {
            lock (_lockObject)
            {
                // Each call is counted, not each distinct client: one client adding the same hub
                // twice leaves a count of 2, yet its set lists that hub once.
                _hubToConnectionCounts.AddOrUpdate(hubType, _ => 1, (_, count) => count + 1);
                _clientToHubMapping.AddOrUpdate(clientKey, _ => new HashSet<Type>(Repeat(hubType, 1)), (_, existing) => existing.Concat(Repeat(hubType, 1)).Distinct().ToArray());
            }
        }

        /// <inheritdoc/>
        public void RemoveHubConnection(string clientKey, Type hubType)
        {
            lock (_lockObject)
            {
                // An unseen hub type is stored as 0, and a count of 1 goes to 0 and then stays at
                // 0 on further removals.
                _hubToConnectionCounts.AddOrUpdate(hubType, _ => 0, (_, count) => Math.Max(count - 1, 0));
                if (!_clientToHubMapping.TryGetValue(clientKey, out IReadOnlyCollection<Type> hubTypes))
                {
                    return;
                }

                // For example, a client holding {A, B} that removes A keeps [B]; removing B then
                // leaves nothing, which drops the entry.
                hubTypes = hubTypes.Except(Repeat(hubType, 1)).ToArray();
                if (hubTypes.Any())
                {
                    _clientToHubMapping[clientKey] = hubTypes;
                }
                else if (_clientToHubMapping.TryRemove(clientKey, out _))
                {
                    // Handlers run while the lock is held, so calls into the tracker from other
                    // threads wait until every handler returns.
                    OnClientDisconnected(clientKey);
                }
            }
        }

        /// <inheritdoc/>
        public bool AnyConnectionWithHub(Type hubType)
        {
            lock (_lockObject)
            {
                return _hubToConnectionCounts.TryGetValue(hubType, out var count) ? count > 0 : false;
            }
        }

        private void OnClientDisconnected(string clientId)
        {
            ClientDisconnected?.Invoke(this, clientId);
        }

        private static IEnumerable<T> Repeat<T>(T value, int count)
        {
            return Enumerable.Repeat(value, count);
        }
    }
}
