/*
 * Contract with one asynchronous call that returns the current FeatureStatus.
 */
using Calvelix.AntivirusService.Contracts.Diagnostics.Models;

namespace Calvelix.AntivirusService.Contracts.Diagnostics.Hubs;

public interface IDiagnosticsHubServer {
    Task<FeatureStatus> GetFeatureStatus();
}
