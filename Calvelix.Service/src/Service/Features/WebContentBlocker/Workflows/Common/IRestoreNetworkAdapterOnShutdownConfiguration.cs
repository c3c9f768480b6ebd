/*
 * Has the same shape as the restore context, so one class can implement both with a single
 * property.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

public interface IRestoreNetworkAdapterOnShutdownConfiguration
{
    List<NetworkAdapterConfiguration> NetworkAdaptersToRestore { get; }
}
