/*
 * Lists, restores and deletes quarantined items, and re-raises the quarantine service's item added
 * and item removed events with this class as sender. The connected client is requested in the
 * constructor, where the Subscribe and Unsubscribe pair is also registered on it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public class QuarantineEppClient : IQuarantineClient, IQuarantineNotifier
{
    public event EventHandler<QuarantineItem> ItemAdded;
    public event EventHandler<string> ItemRemoved;

    private readonly ConnectedClient<IQuarantine> _client;

    public QuarantineEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _client = connectedClientProvider.ForQuarantine();
        _client.WithConnectionActions(Subscribe, Unsubscribe);
    }

    public async Task<List<QuarantineItem>> GetItems()
    {
        // A null list from the service is replaced by an empty list inside the delegate, so
        // callers can iterate the result without a null check.
        return await _client.Get(c => c.GetItems() ?? new List<QuarantineItem>());
    }

    public async Task Restore(string item, string destinationPath, bool addToExclusionList)
    {
        await _client.Execute(c => c.RestoreFromQuarantineToPath(item, destinationPath, addToExclusionList));
    }

    public async Task Remove(string item)
    {
        await _client.Execute(c => c.DeleteFromQuarantine(item));
    }

    private void Subscribe(IQuarantine client)
    {
        client.OnItemAdded += OnItemAdded;
        client.OnItemRemoved += OnItemRemoved;
    }

    private void Unsubscribe(IQuarantine client)
    {
        client.OnItemAdded -= OnItemAdded;
        client.OnItemRemoved -= OnItemRemoved;
    }

    private void OnItemRemoved(object sender, string e)
    {
        // Removal carries only a string rather than a QuarantineItem, so subscribers get less data
        // than on ItemAdded.
        ItemRemoved?.Invoke(this, e);
    }

    private void OnItemAdded(object sender, QuarantineItem e)
    {
        ItemAdded?.Invoke(this, e);
    }
}
