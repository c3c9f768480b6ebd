/*
 * Keeps alternative-ID profiles and phone numbers in step with the login state through
 * Caliburn.Micro IHandle messages. On login, each kind of data is refreshed only when its own
 * feature is available, with profiles first and phone numbers second. On logout, both are cleared
 * without asking the feature provider.
 */
using Caliburn.Micro;
using Calvelix.Domain.AlternativeId.Contracts;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Features.FeaturesAvailability;
using System.Threading.Tasks;
using System.Threading;

namespace Calvelix.AlternativeID;

public class AlternativeIdResetter : IHandle<UserLoggedIn>, IHandle<UserLoggedOut>
{
    private readonly IAlternativeIdProfileService _alternativeIdProfileService;
    private readonly IAlternativeIdPhoneNumberService _alternativeIdPhoneNumberService;
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;

    public AlternativeIdResetter(
        IAlternativeIdProfileService alternativeIdProfileService,
        IAlternativeIdPhoneNumberService alternativeIdPhoneNumberService,
        IFeatureAvailabilityProvider featureAvailabilityProvider)
    {
        _alternativeIdProfileService = alternativeIdProfileService;
        _alternativeIdPhoneNumberService = alternativeIdPhoneNumberService;
        _featureAvailabilityProvider = featureAvailabilityProvider;
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        // The refreshes are awaited one after the other, so the phone-number refresh starts only
        // after the profile refresh finishes, and an exception from the first skips the second.
        await ResetAltProfile();
        await ResetAltPhoneNumber();
    }

    public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        // Clearing does not check feature availability, so stored data is removed even for a
        // feature that is currently unavailable.
        await _alternativeIdProfileService.ClearProfiles();
        await _alternativeIdPhoneNumberService.ClearPhoneNumbers();
    }

    private async Task ResetAltProfile()
    {
        // Each refresh checks its own feature, so one kind of data can be refreshed while the
        // other is skipped.
        if (!await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.AlternativeId))
        {
            return;
        }

        await _alternativeIdProfileService.RefreshProfiles();
    }

    private async Task ResetAltPhoneNumber()
    {
        if (!await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.AlternativeIdPhoneNumber))
        {
            return;
        }

        await _alternativeIdPhoneNumberService.RefreshPhoneNumbers();
    }
}
