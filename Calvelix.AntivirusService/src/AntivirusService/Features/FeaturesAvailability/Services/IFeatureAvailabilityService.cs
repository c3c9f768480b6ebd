using System.Threading.Tasks;
using TelleRen.Persistence.Contracts.FeaturesAvailability;
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Events;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.FeaturesAvailability.Services;

/// <summary>
/// Contract of FeatureAvailabilityService, as its callers use it.
/// </summary>
public interface IFeatureAvailabilityService
{
    /// <summary>
    /// Kept apart from IsFeatureEnabled; the contract does not promise that one is the other's
    /// negation.
    /// </summary>
    Task<bool> IsFeatureDisabled(string featureName);
    Task<bool> IsFeatureEnabled(string featureName);
}
