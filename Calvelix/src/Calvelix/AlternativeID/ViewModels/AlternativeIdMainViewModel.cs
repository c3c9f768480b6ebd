/*
 * Chooses which single child screen the Alternative ID area shows: a profile-details screen built
 * by the factory, or an upsell screen. The choice depends on an experiment flag and two
 * feature-availability checks. Activation and three events (profile changed, phone number changed,
 * experiments changed) each gather the current profile and phone number and run the same decision
 * in SetProfileDetailsScreen. The experiment flag is cached in _isAltNumberEnabled, which
 * activation and ExperimentsChanged write and every rebuild reads. ActivateScreen swaps children
 * so the conductor holds one active screen at a time.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.AlternativeID.Events;
using Calvelix.Domain.AlternativeId.Contracts;
using Calvelix.Domain.AlternativeId.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Utilities;

namespace Calvelix.AlternativeID.ViewModels;

public sealed class AlternativeIdMainViewModel :
    Conductor<AppScreen>.Collection.OneActive,
    IHandle<AlternativeIdProfileChanged>,
    IHandle<AlternativeIdPhoneNumberChanged>,
    IHandle<ExperimentsChanged>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IAlternativeIdProfileService _alternativeIdProfileService;
    private readonly IAlternativeIdPhoneNumberService _alternativeIdPhoneNumberService;
    private readonly IAlternativeIdProductVisitingHistoryService _alternativeIdProductVisitingHistoryService;
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
    private readonly IAnalyticsController _analyticsController;
    private readonly ProfileDetailsViewModel.Factory _profileDetailsFactory;
    private readonly IViewModelProvider _viewModelProvider;
    private readonly SettingsStorage _settingsStorage;
    /// <summary>
    /// Cached experiment flag. It stays false until OnActivateAsync or an ExperimentsChanged
    /// message sets it, so profile or phone events that arrive earlier are judged with the flag
    /// off.
    /// </summary>
    private bool _isAltNumberEnabled;

    public AlternativeIdMainViewModel(
        IEventAggregator eventAggregator,
        IAlternativeIdProfileService alternativeIdProfileService,
        IAlternativeIdProductVisitingHistoryService alternativeIdProductVisitingHistoryService,
        IAlternativeIdPhoneNumberService alternativeIdPhoneNumberService,
        IFeatureAvailabilityProvider featureAvailabilityProvider,
        IAnalyticsController analyticsController,
        IViewModelProvider viewModelProvider,
        ProfileDetailsViewModel.Factory profileDetailsFactory,
        SettingsStorage settingsStorage)
    {
        _eventAggregator = eventAggregator;
        _alternativeIdProfileService = alternativeIdProfileService;
        _alternativeIdProductVisitingHistoryService = alternativeIdProductVisitingHistoryService;
        _alternativeIdPhoneNumberService = alternativeIdPhoneNumberService;
        _featureAvailabilityProvider = featureAvailabilityProvider;
        _analyticsController = analyticsController;
        _viewModelProvider = viewModelProvider;
        _profileDetailsFactory = profileDetailsFactory;
        _settingsStorage = settingsStorage;
    }

    public async Task HandleAsync(AlternativeIdProfileChanged message, CancellationToken cancellationToken)
    {
        // Only the profile comes with the message, so the phone number is reread from the database
        // to rebuild with both values current. isActivation stays false here, so no screen-view
        // analytics fire.
        var alternativeIdPhoneNumber = await _alternativeIdPhoneNumberService.GetPhoneNumberFromDb();
        await SetProfileDetailsScreen(message.Profile, alternativeIdPhoneNumber);
    }

    public async Task HandleAsync(AlternativeIdPhoneNumberChanged message, CancellationToken cancellationToken)
    {
        var profile = await _alternativeIdProfileService.GetProfileFromDb();
        await SetProfileDetailsScreen(profile, message.PhoneNumber);
    }

    public async Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
    {
        _isAltNumberEnabled = IsAltNumberEnabled(message.Experiments);
        var dbCachedProfiles = await _alternativeIdProfileService.GetProfileFromDb();
        var alternativeIdPhoneNumber = await _alternativeIdPhoneNumberService.GetPhoneNumberFromDb();
        await SetProfileDetailsScreen(dbCachedProfiles, alternativeIdPhoneNumber);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _isAltNumberEnabled = IsAltNumberEnabled(await _settingsStorage.GetExperiments());
        var dbCachedProfiles = await _alternativeIdProfileService.GetProfileFromDb();
        var alternativeIdPhoneNumber = await _alternativeIdPhoneNumberService.GetPhoneNumberFromDb();
        // Database values are shown before the refresh calls below, so the screen appears without
        // waiting for them. isActivation lets the screen-view analytics fire only on this entry
        // path.
        await SetProfileDetailsScreen(dbCachedProfiles, alternativeIdPhoneNumber, isActivation: true);
        await _alternativeIdProductVisitingHistoryService.MarkAlternativeIdAsOpened();
        await _alternativeIdProfileService.RefreshProfiles();
        await _alternativeIdPhoneNumberService.RefreshPhoneNumbers();
        // AlternativeIdOpened is published on the UI thread only after both refreshes complete,
        // and the base class finishes activation last.
        await _eventAggregator.PublishOnUIThreadAsync(new AlternativeIdOpened(), cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Passes close through, so closing this conductor also closes its active child rather than
        // only deactivating it.
        return this.DeactivateItemAsync(ActiveItem, close, cancellationToken);
    }

    /// <summary>
    /// With the experiment on and the phone-number feature available, the details screen is shown
    /// whether or not profile is null. Otherwise the details screen needs the Alternative ID
    /// feature and a non-null profile, and anything else gives the upsell screen. Example: on
    /// activation with the flag false and both features unavailable, the purchase event fires, the
    /// upsell screen is shown, and the second event fires too.
    /// </summary>
    private async Task SetProfileDetailsScreen(AlternativeIdProfile profile, AlternativeIdPhoneNumber alternativeIdPhoneNumber, bool isActivation = false)
    {
        var isAltNumberToBuy = await IsAltNumberAvailable();
        if (_isAltNumberEnabled && isAltNumberToBuy)
        {
            await ActivateScreen(_profileDetailsFactory(profile, alternativeIdPhoneNumber, _isAltNumberEnabled));
        }
        else
        {
            if (!isAltNumberToBuy && isActivation)
            {
                // Forget leaves the analytics call unawaited, so the screen switch does not wait
                // on it. This event fires on activation whenever the number feature is
                // unavailable, whatever the experiment flag is.
                _analyticsController.TriggerScreenViewEvent("altid", "purchase_alt_number_in_web").Forget();
            }
            if (await IsAltIdAvailable() && profile is not null)
            {
                await ActivateScreen(_profileDetailsFactory(profile, alternativeIdPhoneNumber, _isAltNumberEnabled));
            }
            else
            {
                await ActivateScreen(_viewModelProvider.GetForView<UpSellAltIdViewModel>(_isAltNumberEnabled));
                if (isActivation)
                {
                    _analyticsController.TriggerScreenViewEvent("altid", "begin_alt_id_creation_or_purchase_alt_number_in_web").Forget();
                }
            }
        }
    }

    private async Task ActivateScreen(AppScreen screen)
    {
        var previous = ActiveItem;
        await ActivateItemAsync(screen);
        // The new screen is activated before the old one is closed, so an active item exists
        // throughout. The reference check keeps a reused instance from being closed right after
        // its own activation.
        if (previous is not null && !ReferenceEquals(previous, screen))
        {
            await DeactivateItemAsync(previous, true);
        }
    }

    private async Task<bool> IsAltIdAvailable()
    {
        return await IsFeatureAvailable(AvailableFeature.AlternativeId);
    }

    private async Task<bool> IsAltNumberAvailable()
    {
        return await IsFeatureAvailable(AvailableFeature.AlternativeIdPhoneNumber);
    }

    private async Task<bool> IsFeatureAvailable(AvailableFeature feature)
    {
        return await _featureAvailabilityProvider.IsFeatureAvailable(feature);
    }

    /// <summary>
    /// Reads the flag through HasBVariantOf for the named experiment key, for both settings-stored
    /// and message-supplied lists.
    /// </summary>
    private static bool IsAltNumberEnabled(IEnumerable<Experiment>? experiments)
    {
        return experiments.HasBVariantOf("feature_windows_alt_number");
    }
}
