/*
 * Sends a batch of feature-availability updates to the antivirus service in a single call.
 */
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IFeatureClient
{
    Task<Result> UpdateFeatures(FeatureUpdateModel[] featureUpdates);
}
