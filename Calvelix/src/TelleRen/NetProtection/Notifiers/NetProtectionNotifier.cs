/*
 * Turns net protection and exclusion events into notifications through the antivirus notification
 * manager. A blocked download gets an alert whose tertiary action excludes the URL, and each
 * website block passes a URL, a domain or a certificate domain to ShowWebsiteBlocked. Exclusion
 * confirmations and the resume message use auto-closing safe notifications. Only
 * NetProtectionResumed is declared through IHandle; the other HandleAsync overloads are public
 * methods outside that interface list.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Contracts.NetProtection.Events;
using Calvelix.Domain.Application;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Notifications.AntivirusNotifications;
using Calvelix.Settings.Observers;
using Calvelix.AntivirusService.Contracts.Exclusions.Events;

namespace TelleRen.NetProtection.Notifiers
{
    /// <summary>
    /// Routes blocked-download, blocked-site, exclusion and resume events from the antivirus
    /// service to user notifications. Certificate, content and domain blocks all share one
    /// website-blocked alert. It listens to the resume only: NetProtectionNotificationManager shows
    /// the other five, and each is shown once.
    /// </summary>
    public class NetProtectionNotifier :
        IHandle<NetProtectionResumed>
    {
        private readonly IAntivirusNotificationManager _notificationManager;
        private readonly IStatusNotificationsObserver _statusNotificationsObserver;
        private readonly IExclusionClient _client;

        public NetProtectionNotifier( IAntivirusNotificationManager notificationManager,
            IStatusNotificationsObserver statusNotificationsObserver, IExclusionClient client )
        {
            _notificationManager = notificationManager;
            _statusNotificationsObserver = statusNotificationsObserver;
            _client = client;
        }

        public async Task HandleAsync( FileBlocked message, CancellationToken cancellationToken )
        {
            // The URL does not appear in the notification text; only the exclusion action uses it.
            await NotifyDownloadBlocked( message.Url );
        }

        public async Task HandleAsync( InvalidCertificateDetected message, CancellationToken cancellationToken )
        {
            // Certificate events pass the certificate's domain, not a URL, to the shared website
            // alert.
            await NotifyWebsiteBlocked( message.CertificateDomain );
        }

        public async Task HandleAsync( WebContentBlocked message, CancellationToken cancellationToken )
        {
            await NotifyWebsiteBlocked( message.Url );
        }

        public async Task HandleAsync( DomainBlocked message, CancellationToken cancellationToken )
        {
            await NotifyWebsiteBlocked( message.Domain );
        }

        public async Task HandleAsync( NetProtectionResumed message, CancellationToken cancellationToken )
        {
            await NotifyNetProtectionResumed();
        }

        private async Task NotifyDownloadBlocked( string url )
        {
            // The secondary button has text and a null action. The URL is captured by the tertiary
            // action's closure.
            await _notificationManager.Show( new NotificationModel
            {
                Type = AntivirusIconType.Alert,
                MainText = Texts.Antivirus_NetProtection_DownloadBlockedMainText,
                Description = Texts.Antivirus_NetProtection_DownloadBlockedDescription,
                SecondaryAction = (Texts.Antivirus_NetProtection_DownloadBlockedSecondaryButton, null),
                TertiaryAction = (Texts.Antivirus_NetProtection_DownloadBlockedTertiaryButton, async () =>
                {
                    // When the user picks the tertiary button, the blocked URL is added as an
                    // exclusion with WebExclusionType.Url.
                    await _client.AddWebExclusion( url, WebExclusionType.Url, true );
                } )
            } );
        }

        private async Task NotifyWebsiteBlocked( string url )
        {
            await _notificationManager.ShowWebsiteBlocked( url );
        }

        public async Task HandleAsync( WebExclusionAdded message, CancellationToken cancellationToken )
        {
            // An exclusion added without the notify flag produces no notification.
            if ( !message.ShouldNotifyWhenAdded ) return;

            // URL-type exclusions get the URL message; every other exclusion type gets the website
            // message.
            if ( message.Type.IsUrlExclusion() )
            {
                await NotifyUrlExcluded();
            }
            else
            {
                await NotifyWebsiteExcluded();
            }
        }

        private async Task NotifyUrlExcluded()
        {
            // Unlike the blocked alerts, exclusion confirmations go through ShowWithAutoClose and
            // offer only a primary button with no action.
            await _notificationManager.ShowWithAutoClose( new NotificationModel
            {
                Type = AntivirusIconType.Safe,
                MainText = Texts.Antivirus_NetProtection_UrlExcludedMainText,
                Description = null,
                PrimaryAction = (Texts.Antivirus_NetProtection_UrlExcludedPrimaryButton, null)
            } );
        }

        private async Task NotifyWebsiteExcluded()
        {
            await _notificationManager.ShowWithAutoClose( new NotificationModel
            {
                Type = AntivirusIconType.Safe,
                MainText = Texts.Antivirus_NetProtection_WebsiteExcludedMainText,
                Description = null,
                PrimaryAction = (Texts.Antivirus_NetProtection_WebsiteExcludedPrimaryButton, null)
            } );
        }

        private async Task NotifyNetProtectionResumed()
        {
            // Only the resume notification is gated by the status notifications setting. The
            // blocked and exclusion notifications in this class ignore it.
            if ( !_statusNotificationsObserver.IsEnabled ) return;

            await _notificationManager.ShowWithAutoClose( new NotificationModel
            {
                Type = AntivirusIconType.Safe,
                MainText = Texts.Antivirus_NetProtectionResumedNotification_MainText,
                Description = Texts.Antivirus_NetProtectionResumedNotification_Description,
                PrimaryAction = (Texts.GotIt, null)
            } );
        }
    }
}
