/*
 * Context listing the adapter configurations that the restore network adapter step works from.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

public interface IRestoreNetworkAdapterConfiguration
{
    List<NetworkAdapterConfiguration> NetworkAdaptersToRestore { get; }
}
