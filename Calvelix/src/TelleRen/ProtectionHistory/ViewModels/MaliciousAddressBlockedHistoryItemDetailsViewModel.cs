/*
 * Backs the details screen for a blocked web address. The constructor copies the URL, picks the
 * title, description and threat-type texts by content category, and builds the header and footer
 * models. The footer's primary action goes back to the previous router. Its tertiary action runs
 * Unblock, which asks the exclusion client about a domain, a full-URL and a sub-domain exclusion
 * in turn. If any exists, Unblock shows an "already unblocked" toast; otherwise it opens the
 * unblock dialog for the URL.
 */
using System;

using System.Threading.Tasks;
using TelleRen.ProtectionHistory.Dialogs;
using TelleRen.ProtectionHistory.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Languages.Extensions;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;
using Calvelix.Utilities;
using Caliburn.Micro;

namespace TelleRen.ProtectionHistory.ViewModels
{
    public class MaliciousAddressBlockedHistoryItemDetailsViewModel : AppScreen, IWithHeader, IWithFooter
    {
        private readonly IAppNavigator _appNavigator;
        private readonly IUserNotifier _userNotifier;
        private readonly IExclusionClient _exclusionClient;
        private readonly IToastNotificationService _toastNotificationService;

        public MaliciousAddressBlockedHistoryItemDetailsViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IAppNavigator appNavigator, IUserNotifier userNotifier, IExclusionClient exclusionClient, IToastNotificationService toastNotificationService, WebContentBlockedDetails details)
            : base(eventAggregator, analyticsController)
        {
            _appNavigator = appNavigator;
            _userNotifier = userNotifier;
            _exclusionClient = exclusionClient;
            _toastNotificationService = toastNotificationService;

            Url = details.Url;

            // All three texts are chosen from the same category, so the screen's title,
            // description and threat type always describe one category.
            ThreatType = GetThreatTypeTranslation(details.CategoryType);
            Title = GetTitleTranslation(details.CategoryType);
            Description = GetDescriptionTranslation(details.CategoryType);

            // Both models are built once here, and the footer's unblock action captures
            // details.Url for later clicks.
            HeaderModel = CreateHeaderModel(details);
            FooterModel = CreateFooterModel(details);
        }

        public string Url { get; }

        public ITranslation ThreatType { get; }

        public ITranslation Title { get; }

        public ITranslation Description { get; }

        public NavigationScreenFooterModel FooterModel { get; }

        public NavigationScreenHeaderModel HeaderModel { get; }

        private NavigationScreenFooterModel CreateFooterModel(WebContentBlockedDetails details)
        {
            // Each action is a pair of a label and a callback, and GoToPreviousRouter is passed as
            // a method group.
            return new NavigationScreenFooterModel
            {
                PrimaryAction = (GetTranslation("GotIt"), _appNavigator.GoToPreviousRouter),
                TertiaryAction = (GetTranslation("Antivirus_Common_Unblock"), async () => await Unblock(details.Url))
            };
        }

        private async Task Unblock(string url)
        {
            // The checks short-circuit, so each query runs only if the earlier ones returned
            // false. For example, a domain exclusion costs one call, and no exclusion at all costs
            // three calls.
            var alreadyHasDomainExclusion = await IsExcluded(url, WebExclusionType.Domain);
            var alreadyHasFullUrlExclusion = !alreadyHasDomainExclusion && await IsExcluded(url, WebExclusionType.Url);
            var alreadyHasSubDomainExclusion = !alreadyHasDomainExclusion && !alreadyHasFullUrlExclusion && await IsExcluded(url, WebExclusionType.SubDomain);

            // Any one existing exclusion stops the flow with a toast, so the dialog opens only
            // when all three checks are false.
            if (alreadyHasDomainExclusion || alreadyHasFullUrlExclusion || alreadyHasSubDomainExclusion)
            {
                // The toast model is given a resource key rather than literal text.
                await _toastNotificationService.ShowInActive<TextNotificationViewModel, TextNotificationModel>(
                    new TextNotificationModel("Antivirus_ProtectionHistory_WebsiteBlocked_Toast_AlreadyUnblocked"));
                return;
            }

            // The URL is handed to the dialog as the only element of a collection expression.
            await _userNotifier.ShowDialog<UnblockWebsiteDialogViewModel>([url]);
        }

        private async Task<bool> IsExcluded(string url, WebExclusionType exclusionType)
        {
            // A null answer from the client counts as not excluded, so an unknown state lets
            // Unblock go on to the next check or to the dialog.
            return (await _exclusionClient.IsWebExclusionAdded(url, exclusionType)).GetValueOrDefault(false);
        }

        private NavigationScreenHeaderModel CreateHeaderModel(WebContentBlockedDetails details)
        {
            return new NavigationScreenHeaderModel
            {
                HeaderText = GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Header", details.Time.ToLocalTime().ToFullDateShortString(Texts.Culture)),
            };
        }

        private ITranslation GetDescriptionTranslation(WebContentCategory category)
        {
            // Any category other than Malware, Phishing or Spam falls back to the generic
            // "Malicious" text. The same mapping is repeated in the title and threat-type
            // switches, so a new category must be added to all three.
            return category switch
            {
                WebContentCategory.Malware => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Malware_Details_Description"),
                WebContentCategory.Phishing => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Phishing_Details_Description"),
                WebContentCategory.Spam => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Spam_Details_Description"),
                _ => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Malicious_Details_Description"),
            };
        }

        private ITranslation GetTitleTranslation(WebContentCategory category)
        {
            return category switch
            {
                WebContentCategory.Malware => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Malware_Details_Title"),
                WebContentCategory.Phishing => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Phishing_Details_Title"),
                WebContentCategory.Spam => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Spam_Details_Title"),
                _ => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Malicious_Details_Title"),
            };
        }

        private ITranslation GetThreatTypeTranslation(WebContentCategory category)
        {
            return category switch
            {
                WebContentCategory.Malware => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Malware_Details_ThreatType"),
                WebContentCategory.Phishing => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Phishing_Details_ThreatType"),
                WebContentCategory.Spam => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Spam_Details_ThreatType"),
                _ => GetTranslation("Antivirus_ProtectionHistory_WebsiteBlocked_Malicious_Details_ThreatType"),
            };
        }
    }
}
