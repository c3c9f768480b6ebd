/*
 * Passes a batch of feature updates to the feature hub in one call. The task is returned without
 * async, so no extra state machine wraps it and the hub's Result reaches the caller directly.
 */
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Hubs;
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class FeatureClient : IFeatureClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public FeatureClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public Task<Result> UpdateFeatures(FeatureUpdateModel[] featureUpdates)
    {
        return _antivirusConnection.FeatureHub.Invoke(f => f.UpdateFeatures(featureUpdates));
    }
}
