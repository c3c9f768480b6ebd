/*
 * Tries to restore a nullable adapter configuration and returns whether it succeeded, cancellable
 * by token.
 */
using System.Threading;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;

namespace Calvelix.Infrastructure.Networking.WebContentBlocker;

public interface INetworkAdapterRestorer
{
    bool TryRestoreNetworkAdapter(NetworkAdapterConfiguration? networkAdaptersToRestore, CancellationToken token);
}
