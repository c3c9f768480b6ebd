/*
 * Sends the subscription expiration date to the antivirus settings only while antivirus is among
 * the available features. The feature event handler and the subscription callback share two pieces
 * of state, and whichever of them runs second sends the date. Logging out clears both and sends
 * null.
 */
using Caliburn.Micro;

using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Features.FeaturesAvailability.Events;
using Calvelix.Domain.Subscriptions;
using Calvelix.Infrastructure.Antivirus.Clients;

namespace Calvelix.Infrastructure.Antivirus.Managers
{
    public class AntivirusSubscriptionSynchronizationManager : IHandle<UserLoggedOut>, IHandle<AvailableFeaturesChanged>
    {
        private readonly IAntivirusSettingsClient _antivirusSettingsClient;

        private bool _isAntivirusAvailable;
        private DateTime? _expirationDate;

        public AntivirusSubscriptionSynchronizationManager(
            SubscriptionManager subscriptionManager,
            IAntivirusSettingsClient antivirusSettingsClient)
        {
            // The handler is attached in the constructor, so only subscription results raised
            // after construction reach this object.
            subscriptionManager.OnSubscriptionRetrieved += SubscriptionRetrieved;
            _antivirusSettingsClient = antivirusSettingsClient;
        }

        public async Task HandleAsync(AvailableFeaturesChanged message, CancellationToken cancellationToken)
        {
            _isAntivirusAvailable = message.AvailableFeatures.Contains(AvailableFeature.Antivirus);
            await NotifyExpirationDate();
        }

        public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
        {
            _isAntivirusAvailable = false;
            _expirationDate = null;

            // Null is sent directly because NotifyExpirationDate skips null dates and so could
            // never clear the stored value.
            await _antivirusSettingsClient.SetSubscriptionExpirationDate(null);
        }

        private async void SubscriptionRetrieved(object? sender, SubscriptionEventArgs e)
        {
            // A retrieval with no subscription sets the date to null, which NotifyExpirationDate
            // then skips, so nothing is sent to the service in that case.
            _expirationDate = e.Subscription.HasValue ? e.Subscription.Value.ExpiresAt : null;
            await NotifyExpirationDate();
        }

        private async Task NotifyExpirationDate()
        {
            if (!_isAntivirusAvailable)
            {
                return;
            }

            if (!_expirationDate.HasValue)
            {
                return;
            }

            await _antivirusSettingsClient.SetSubscriptionExpirationDate(_expirationDate);
        }
    }
}
