/*
 * Backs a notification that lets the user add a blocked site to the web exclusions, with an option
 * to widen it to the whole domain. The constructor copies the URL and exclusion type from the
 * detected-website model. ShouldExcludeWholeDomain is a bindable flag. AddToExclusionsAction reads
 * that flag when it is run, sends one or two exclusion requests through the exclusion client, and
 * then closes the notification.
 */
using Caliburn.Micro;
using TelleRen.NetProtection.Models;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Scheduling;

namespace TelleRen.NetProtection.Notifications;

public class AddWebsiteToExclusionsRequestedViewModel: CustomNotificationViewModel
{
    private readonly IExclusionClient _client;
    private readonly WebExclusionType _exclusionType;
    /// <summary>
    /// Assigned only through the property setter's Set call and read by the exclusion action at the
    /// moment it runs.
    /// </summary>
    private bool _shouldExcludeWholeDomain;

    public AddWebsiteToExclusionsRequestedViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IExclusionClient client, IScheduler scheduler, INotificationSettingsProvider notificationSettingsProvider, INotificationCategoryStatusUpdater notificationCategoryStatusUpdater, NotificationDisplayOptions notificationDisplayOptions, WebProtectionDetectedWebsiteModel model) : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, notificationDisplayOptions)
    {
        _client = client;
        _exclusionType = model.ExclusionType;
        Url = model.Url;
    }

    public bool ShouldExcludeWholeDomain
    {
        get => _shouldExcludeWholeDomain;
        set => Set(ref _shouldExcludeWholeDomain, value);
    }

    public string Url { get; }

    public override NotificationType Type => NotificationType.Action;

    public override NotificationCategoryType CategoryType => NotificationCategoryType.Critical;

    public override AnalyticsModel ShownAnalyticsModel => null;

    public override bool IsSuggestToTurnOffFeatureEnabled => false;

    /// <summary>
    /// Each read of the getter builds a fresh lambda. The flag is not captured at that point: it is
    /// read from the field when the lambda runs.
    /// </summary>
    public Func<Task> AddToExclusionsAction
    {
        get => 
            async () =>
        {
            // IPv4 entries are never widened. With the flag set and type Domain, two requests go
            // out, Domain then SubDomain. With the flag set and type IPv4, one IPv4 request is
            // sent.
            if (_shouldExcludeWholeDomain && _exclusionType != WebExclusionType.IPv4)
            {
                // Only this first request of the pair passes an explicit third argument, false.
                await _client.AddWebExclusion(Url, WebExclusionType.Domain, false);
                await _client.AddWebExclusion(Url, WebExclusionType.SubDomain);
            }
            else
                await _client.AddWebExclusion(Url, _exclusionType);

            // This runs only after the awaited requests return. If one throws, the notification
            // stays open.
            await TryCloseAsync();
        };
    }
}
