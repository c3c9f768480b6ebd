/*
 * Keeps the antivirus settings client informed of the subscription expiry date.
 * Feature-availability notifications and subscription-retrieved events each update one cached
 * value, availability or the expiry date, and then try to send the date. The date is sent only
 * when antivirus is available and a date is known. Logout clears both values and sends null
 * directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Features;
using Calvelix.Domain.Subscriptions;
using Calvelix.Infrastructure.Antivirus.Clients;

namespace Calvelix.Infrastructure.Antivirus.Managers;

public class AntivirusSubscriptionNotifier : IListenFeatureAvailabilityChanged, IListenUserLogout
{
    private readonly IAntivirusSettingsClient _antivirusSettingsClient;
    private bool _isAntivirusAvailable;
    private global::System.DateTime? _expirationDate;

    public AntivirusSubscriptionNotifier(SubscriptionManager subscriptionManager,
        IAntivirusSettingsClient antivirusSettingsClient)
    {
        subscriptionManager.OnSubscriptionRetrieved += SubscriptionRetrieved;
        _antivirusSettingsClient = antivirusSettingsClient;
    }

    public async void OnFeatureAvailabilityChanged(IReadOnlyList<AvailableFeature> features)
    {
        _isAntivirusAvailable = features.Contains(AvailableFeature.Antivirus);
        await NotifyExpirationDate();
    }

    private async void SubscriptionRetrieved(object sender, SubscriptionEventArgs e)
    {
        // A missing subscription clears the cached date, which stops later sends but does not send
        // null to the client.
        _expirationDate = e.Subscription.HasValue ? e.Subscription.Value.ExpiresAt : null;

        await NotifyExpirationDate();
    }

    public async void OnUserLoggedOut()
    {
        _isAntivirusAvailable = false;
        _expirationDate = null;
        await _antivirusSettingsClient.SetSubscriptionExpirationDate(null);
    }

    /// <summary>
    /// Because of both guards, an unavailable feature or a cleared date leaves the client's last
    /// value in place; only logout resets it.
    /// </summary>
    private async Task NotifyExpirationDate()
    {
        if (!_isAntivirusAvailable)
        {
            return;
        }

        if (_expirationDate == null)
        {
            return;
        }

        await _antivirusSettingsClient.SetSubscriptionExpirationDate(_expirationDate);
    }
}
