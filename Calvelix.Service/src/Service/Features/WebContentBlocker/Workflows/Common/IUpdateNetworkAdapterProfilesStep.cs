/*
 * Profile sync context: the target adapter is init-only and nullable, while both adapter lists can
 * be reassigned afterwards.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

public interface IUpdateNetworkAdapterProfilesStep
{
    NetworkAdapterConfiguration? NetworkAdapterToUpdateProfiles { get; init; }
    List<NetworkAdapterConfiguration> NetworkAdaptersToUpdate { get; set; }
    List<NetworkAdapterConfiguration> NetworkAdaptersToRestore { get; set; }
}
