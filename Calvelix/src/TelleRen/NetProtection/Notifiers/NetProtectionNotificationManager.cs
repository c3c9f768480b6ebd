/*
 * Turns net protection service events into user notifications. Blocked domains, invalid
 * certificates and blocked web content all go through NotifyWebsiteBlocked. It shows a
 * WebsiteBlockedViewModel whose extra action opens the AddWebsiteToExclusionsRequestedViewModel
 * prompt with the same address and exclusion type. Blocked downloads get a plain notification
 * model instead, whose tertiary button excludes the exact URL directly. WebExclusionAdded yields a
 * confirmation worded for URLs or for websites, and NetProtectionResumingSoon yields a warning
 * whose secondary button opens DelayWebProtectionNotificationViewModel. No state is kept beyond
 * the three injected services.
 */
using System.Threading;
using Caliburn.Micro;
using TelleRen.NetProtection.Models;
using TelleRen.NetProtection.Notifications;
using Calvelix.AntivirusService.Contracts.Exclusions.Events;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Contracts.NetProtection.Events;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Network;

namespace TelleRen.NetProtection.Notifiers;

public class NetProtectionNotificationManager : IHandle<FileBlocked>, IHandle<InvalidCertificateDetected>,
    IHandle<WebContentBlocked>, IHandle<DomainBlocked>, IHandle<WebExclusionAdded>, IHandle<NetProtectionResumingSoon>
{
    private readonly ICustomNotificationNotifier _notificationNotifier;
    private readonly IExclusionClient _client;
    private readonly INetProtectionClient _netProtectionClient;

    public NetProtectionNotificationManager(ICustomNotificationNotifier notificationNotifier, IExclusionClient client, INetProtectionClient netProtectionClient)
    {
        _notificationNotifier = notificationNotifier;
        _netProtectionClient = netProtectionClient;
        _client = client;
    }

    public async Task HandleAsync(DomainBlocked message, CancellationToken cancellationToken)
    {
        var exclusionType = message.Domain.IsValidIPv4() ? WebExclusionType.IPv4 : WebExclusionType.Domain;
        await NotifyWebsiteBlocked(CreateWebProtectionItemModel(message.Domain, exclusionType));
    }

    public async Task HandleAsync(FileBlocked message, CancellationToken cancellationToken)
    {
        // Downloads skip the two-step prompt and use a ready-made notification model.
        await NotifyDownloadBlocked(message.Url);
    }

    private async Task NotifyDownloadBlocked(string url)
    {
        // The secondary button carries no callback. The tertiary button adds a Url-type exclusion
        // for the exact download address immediately, with no confirmation prompt.
        await _notificationNotifier.Show(new NotificationModel
        {
            Type = NotificationType.Action,
            CategoryType = NotificationCategoryType.Critical,
            MainText = Texts.Antivirus_NetProtection_DownloadBlockedMainText,
            Description = Texts.Antivirus_NetProtection_DownloadBlockedDescription,
            SecondaryAction = (Texts.Antivirus_NetProtection_DownloadBlockedSecondaryButton, null),
            TertiaryAction = (Texts.Antivirus_NetProtection_DownloadBlockedTertiaryButton,
                async () => await _client.AddWebExclusion(url, WebExclusionType.Url)),
            NotificationContext = new WebProtectionNotificationContext()
        });
    }

    public async Task HandleAsync(InvalidCertificateDetected message, CancellationToken cancellationToken)
    {
        // The certificate's domain is always passed as a Domain exclusion; no IPv4 check is made
        // here.
        await NotifyWebsiteBlocked(CreateWebProtectionItemModel(message.CertificateDomain, WebExclusionType.Domain));
    }

    public async Task HandleAsync(WebContentBlocked message, CancellationToken cancellationToken)
    {
        // The entry starts as a Url exclusion. In the prompt, the whole-domain flag can turn it
        // into Domain plus SubDomain requests for the same string.
        await NotifyWebsiteBlocked(CreateWebProtectionItemModel(message.Url, WebExclusionType.Url));
    }

    private async Task NotifyWebsiteBlocked(WebProtectionDetectedWebsiteModel model)
    {
        // The two arguments line up with the WebsiteBlockedViewModel constructor's trailing url
        // and tertiaryAction parameters. The closure keeps the whole model, so the later prompt
        // receives the original exclusion type, not only the URL.
        await _notificationNotifier.Show<WebsiteBlockedViewModel>(model.Url, async () =>
        {
            await ShowAddWebsiteToExclusionsRequested(model);
        });
    }

    public async Task HandleAsync(WebExclusionAdded message, CancellationToken cancellationToken)
    {
        // Exclusions added with notification turned off produce nothing here.
        if (!message.ShouldNotifyWhenAdded)
            return;

        // The exclusion type only picks the wording. Both messages carry a single primary button
        // with no callback.
        if (message.Type.IsUrlExclusion())
            await NotifyUrlExcluded();
        else
            await NotifyWebsiteExcluded();
    }

    private async Task NotifyUrlExcluded()
    {
        await _notificationNotifier.Show(new NotificationModel
        {
            Type = NotificationType.UnnecessaryAction,
            MainText = Texts.Antivirus_NetProtection_UrlExcludedMainText,
            Description = null,
            PrimaryAction = (Texts.Antivirus_NetProtection_UrlExcludedPrimaryButton, null),
            CategoryType = NotificationCategoryType.Critical,
        });
    }
    private async Task NotifyWebsiteExcluded()
    {
        await _notificationNotifier.Show(new NotificationModel
        {
            Type = NotificationType.UnnecessaryAction,
            MainText = Texts.Antivirus_NetProtection_WebsiteExcludedMainText,
            Description = null,
            PrimaryAction = (Texts.Antivirus_NetProtection_WebsiteExcludedPrimaryButton, null),
            CategoryType = NotificationCategoryType.Critical,
        });
    }

    private async Task ShowAddWebsiteToExclusionsRequested(WebProtectionDetectedWebsiteModel model)
    {
        // The model fills the AddWebsiteToExclusionsRequestedViewModel constructor's last
        // parameter, from which it takes its URL and exclusion type.
        await _notificationNotifier.Show<AddWebsiteToExclusionsRequestedViewModel>(model);
    }

    /// <summary>
    /// Packs an address and its exclusion type into the model shared by the blocked-site
    /// notification and the exclusion prompt.
    /// </summary>
    private static WebProtectionDetectedWebsiteModel CreateWebProtectionItemModel(string url, WebExclusionType exclusionType)
    {
        return new WebProtectionDetectedWebsiteModel
        {
            Url = url,
            ExclusionType = exclusionType
        };
    }

    public async Task HandleAsync(NetProtectionResumingSoon message, CancellationToken cancellationToken)
    {
        // The remaining time is inserted as total minutes, formatted with the invariant culture,
        // so it can be fractional: 5 minutes gives 5 and 90 seconds gives 1.5. The secondary
        // action passes the net protection client on as the delay view model's constructor
        // argument. Unlike the view models above, this notification sets
        // IsSuggestToTurnOffFeatureEnabled to true.
        await _notificationNotifier.Show(new NotificationModel
        {
            CategoryType = NotificationCategoryType.AvPauseEndingSoon,
            Type = NotificationType.UnnecessaryAction,
            MainText = string.Format(System.Globalization.CultureInfo.InvariantCulture, Texts.Antivirus_Notification_WebProtectionEndingSoon_MainText, message.ResumingIn.TotalMinutes),
            Description = null,
            SecondaryAction = (Texts.Antivirus_Notification_WebProtectionPauseEndingSoon_PrimaryActionText,
                async () => await _notificationNotifier.Show<DelayWebProtectionNotificationViewModel>(_netProtectionClient)),
            IsSuggestToTurnOffFeatureEnabled = true,
        });
    }
}
