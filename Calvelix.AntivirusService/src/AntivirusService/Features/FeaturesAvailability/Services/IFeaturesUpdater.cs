using System.Linq;
using System.Threading.Tasks;
using TelleRen.Persistence.Contracts.FeaturesAvailability;
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Events;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.FeaturesAvailability.Services;

/// <summary>
/// Contract of FeaturesUpdater, as its callers use it.
/// </summary>
public interface IFeaturesUpdater
{
    /// <summary>
    /// All updates arrive as one array, so a batch is applied through a single call.
    /// </summary>
    Task UpdateFeatures(FeatureUpdateModel[] featureUpdates);
}
