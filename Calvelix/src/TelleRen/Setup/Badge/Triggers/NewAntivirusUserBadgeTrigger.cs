/*
 * Badge trigger that marks a user as new to antivirus. Setup completion, feature changes and login
 * all ask the base class to update the status when antivirus is available. The status itself comes
 * from the GetStatus override. Starting a scan initialization sets the status inactive directly,
 * without consulting GetStatus.
 */
using Caliburn.Micro;
using Calvelix.Common.Badge.Triggers;
using Calvelix.Common.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Features.FeaturesAvailability.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Antivirus.Setup.Legacy;
using Calvelix.Persistence.Contracts.Application;
using Calvelix.Utilities;

namespace TelleRen.Setup.Badge.Triggers;

public class NewAntivirusUserBadgeTrigger : AntivirusRequiredBadgeTriggerBase,  IHandle<AvailableFeaturesChanged>, IHandle<ScanInitializationStarted>, IHandle<UserLoggedIn>,
    IHandle<AntivirusSetupFinished>
{
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
    private readonly ILegacyAntivirusService _legacyAntivirusService;
    private readonly IScanClient _scanClient;
    private static readonly Guid _triggerId = new("AC03540A-6F56-42E9-B431-57062239D3AE");
    public NewAntivirusUserBadgeTrigger(
        IBadgeTriggerDataRepository badgeTriggerDataRepository,
        IAntivirusHubConnectionManager antivirusHubConnectionManager,
        IFeatureAvailabilityProvider featureAvailabilityProvider, 
        ILegacyAntivirusService legacyAntivirusService, 
        IScanClient scanClient) : base(badgeTriggerDataRepository, antivirusHubConnectionManager)
    {
        _featureAvailabilityProvider = featureAvailabilityProvider;
        _legacyAntivirusService = legacyAntivirusService;
        _scanClient = scanClient;
    }
    
    public override Guid TriggerId => _triggerId;
    public override ProductType Product => ProductType.Antivirus;

    public async Task HandleAsync(AntivirusSetupFinished message, CancellationToken cancellationToken)
    {
        await UpdateStatusIfAntivirusAvailable();
    }

    public async Task HandleAsync(AvailableFeaturesChanged message, CancellationToken cancellationToken)
    {
        await UpdateStatusIfAntivirusAvailable();
    }

    public Task HandleAsync(ScanInitializationStarted message, CancellationToken cancellationToken)
    {
        UpdateStatusToInActive();
        return Task.CompletedTask;
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        await UpdateStatusIfAntivirusAvailable();
    }

    /// <summary>
    /// Returns true only when antivirus is available, the user did not use the legacy antivirus and
    /// no scan has completed or is running. The checks short-circuit in that order, so the scan
    /// client is only queried for available, non-legacy users.
    /// </summary>
    protected override async Task<bool> GetStatus()
    {
        if (await IsAntivirusFeatureUnavailable())
        {
            return false;
        }
        
        if (await _legacyAntivirusService.WasUsingAntivirusBefore())
        {
            return false;
        }

        // A null answer from the scan client counts as no scan. For example, HasCompletedScan null
        // and IsScanning true gives hasScans true and a false status.
        bool hasScans = (await _scanClient.HasCompletedScan()).GetValueOrDefault(false);
        if (!hasScans)
        {
            // The running-scan query is made only when no completed scan was found, since either
            // one is enough to end the new-user status.
            hasScans = (await _scanClient.IsScanning()).GetValueOrDefault(false);
        }

        return !hasScans;
    }

    private async Task<bool> IsAntivirusFeatureUnavailable()
    {
        return !(await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Antivirus));
    }
}
