/*
 * Backs the details screen for a blocked malicious download. The constructor copies the URL from
 * the supplied details and builds a header stamped with the event time and a footer with two
 * actions. The primary action returns to the previous route. The tertiary action runs Unblock,
 * which asks the exclusion client whether the URL already has a web exclusion. If it does, a toast
 * is shown; otherwise the unblock-link dialog opens with the URL.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using TelleRen.ProtectionHistory.Dialogs;
using TelleRen.ProtectionHistory.Models;
using Calvelix.Application;
using Calvelix.Application.Languages.Extensions;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;
using Calvelix.Utilities;

namespace TelleRen.ProtectionHistory.ViewModels
{
    public class MaliciousDownloadBlockedHistoryItemDetailsViewModel : AppScreen, IWithHeader, IWithFooter
    {
        private readonly IAppNavigator _appNavigator;
        private readonly IUserNotifier _userNotifier;
        private readonly IToastNotificationService _toastNotificationService;
        private readonly IExclusionClient _exclusionClient;
        
        public MaliciousDownloadBlockedHistoryItemDetailsViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IAppNavigator appNavigator, IUserNotifier userNotifier,
            IExclusionClient client, IToastNotificationService toastNotificationService, DownloadBlockedDetails details) : base(eventAggregator, analyticsController)
        {
            _toastNotificationService = toastNotificationService;
            _appNavigator = appNavigator;
            _userNotifier = userNotifier;
            _exclusionClient = client;
            Url = details.Url;
            HeaderModel = CreateHeaderModel(details.Time);
            // CreateFooterModel reads _appNavigator, so that field must be assigned before this
            // call; header and footer are built once and never replaced.
            FooterModel = CreateFooterModel(details.Url);
        }

        public string Url { get; }
        public NavigationScreenFooterModel FooterModel { get; }
        public NavigationScreenHeaderModel HeaderModel { get; }

        private NavigationScreenHeaderModel CreateHeaderModel(DateTime time)
        {
            return new NavigationScreenHeaderModel 
            {
                HeaderText = GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Header", time.ToLocalTime().ToFullDateShortString(Texts.Culture)),
            };
        }

        private NavigationScreenFooterModel CreateFooterModel(string url)
        {
            return new NavigationScreenFooterModel
            {
                PrimaryAction = (GetTranslation("GotIt"), _appNavigator.GoToPreviousRouter),
                TertiaryAction = (GetTranslation("Antivirus_Common_Unblock"), async () => await Unblock(url)),
            };
        }

        private async Task Unblock(string url)
        {
            // A null answer from the exclusion check is treated as not excluded, so the dialog
            // opens in that case.
            if ((await _exclusionClient.IsWebExclusionAdded(url, WebExclusionType.Url)).GetValueOrDefault(false))
            {
                await _toastNotificationService.ShowInActive<TextNotificationViewModel, TextNotificationModel>
                    (new TextNotificationModel("Antivirus_ProtectionHistory_DownloadBlocked_Toast_AlreadyUnblocked", null));
            }
            else
            {
                // The URL is passed as the dialog's only argument.
                await _userNotifier.ShowDialog<UnblockLinkDialogViewModel>([url]);
            }
        }
    }
}
