/*
 * Drives the referral screen that offers the user's link and social sharing options, all derived
 * from one ReferralWithSocialsContext. The context's reward type picks the title and step texts
 * and whether a reward can be claimed. Each share command is paired with an analytics call through
 * WithPreExecuteAction. The Facebook, Reddit and Twitter actions publish a browser message with a
 * built share URL, while Discord opens a dialog that receives the same link, reward and entry
 * point. Copying the link and activating the screen also report analytics, which is never awaited.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Application.Commands;
using Calvelix.Application.Languages;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Commands;
using Calvelix.Common.Commands.Extensions;
using Calvelix.Common.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Features.Referral.Analytics.Controllers;
using Calvelix.Features.Referral.Models;
using Calvelix.Features.Referral.Socials;
using Calvelix.ToastNotifications;
using Calvelix.Utilities;
using RelayCommand = Calvelix.Application.Commands.RelayCommand;

namespace Calvelix.Features.Referral.ViewModels
{
    public class ReferralWithSocialsViewModel : AppScreen, IWithHeader
    {
        private readonly ISettingsStorage _settingsStorage;
        private readonly ICopyToastNotificationService _copyToastNotificationService;
        private readonly IDialogNotifier _dialogNotifier;
        private readonly IReferralAnalyticsController _referralAnalyticsController;

        /// <summary>
        /// Read once in the constructor as plain text and reused by the Reddit and Twitter share
        /// links.
        /// </summary>
        private readonly string _translatedSharingMessage;
        private readonly ReferralWithSocialsContext _context;

        public ReferralWithSocialsViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            ISettingsStorage settingsStorage,
            ICopyToastNotificationService copyToastNotificationService,
            IDialogNotifier dialogNotifier,
            IReferralAnalyticsController referralAnalyticsController,
            ReferralWithSocialsContext context) : base(eventAggregator, analyticsController)
        {
            _settingsStorage = settingsStorage;
            _copyToastNotificationService = copyToastNotificationService;
            _dialogNotifier = dialogNotifier;
            _referralAnalyticsController = referralAnalyticsController;
            _context = context;

            _translatedSharingMessage = GetTranslatedSharingMessage();

            // Exposed as a list of commands for binding; it currently holds one command that opens
            // the rewards page.
            OpenRewardCommands = new List<ICommand>
            {
                new RelayCommand(async a => await OpenRewards())
            };

            HeaderModel = new NavigationScreenHeaderModel
            {
                HeaderText = GetTranslation("Settings_ReferAndEarn_Text")
            };

            Link = context.Link;
            // True for any reward value other than None, whereas the translation switches below
            // only give Months and MoneyAndMonths their own texts.
            CanGetReward = context.Reward != RewardType.None;
            TitleTranslation = GetTitleTranslation(context);
            StepTwoTranslation = GetStepTwoTranslation(context.Reward);
            StepThreeTranslation = GetStepThreeTranslation(context.Reward);
            // AllowConcurrentExecutions lets a command start again while an earlier run is still
            // pending, so repeated clicks are not blocked.
            ShareOnFacebookCommand = new AsyncRelayPipelineCommand(ShareOnFacebook, AsyncRelayCommandOptions.AllowConcurrentExecutions)
                .WithPreExecuteAction(SendShareOnFacebookClickedEvent);
            ShareOnRedditCommand = new AsyncRelayPipelineCommand(ShareOnReddit, AsyncRelayCommandOptions.AllowConcurrentExecutions)
                .WithPreExecuteAction(SendShareOnRedditClickedEvent);
            ShareOnTwitterCommand = new AsyncRelayPipelineCommand(ShareOnTwitter, AsyncRelayCommandOptions.AllowConcurrentExecutions)
                .WithPreExecuteAction(SendShareOnTwitterClickedEvent);
            ShareOnDiscordCommand = new AsyncRelayPipelineCommand(ShowShareOnDiscord, AsyncRelayCommandOptions.AllowConcurrentExecutions)
                .WithPreExecuteAction(SendShareOnDiscordClickedEvent);
        }

        public IReadOnlyList<ICommand> OpenRewardCommands { get; }
        public IAsyncRelayCommand ShareOnFacebookCommand { get; }
        public IAsyncRelayCommand ShareOnRedditCommand { get; }
        public IAsyncRelayCommand ShareOnDiscordCommand { get; }
        public IAsyncRelayCommand ShareOnTwitterCommand { get; }
        public string Link { get; }
        public ITranslation TitleTranslation { get; }
        public ITranslation StepTwoTranslation { get; }
        public ITranslation StepThreeTranslation { get; }
        public bool CanGetReward { get; }
        public NavigationScreenHeaderModel HeaderModel { get; }

        /// <summary>
        /// Analytics is fire-and-forget. The toast is awaited before the counter increment, so if
        /// the toast throws, the copy count is not increased.
        /// </summary>
        public async Task HandleCopyLinkClicked()
        {
            _referralAnalyticsController.SendCopyLinkClickedAnalytics(_context.Reward, _context.OpenedVia).Forget();
            await _copyToastNotificationService.ShowInActive();
            await _settingsStorage.IncreaseTimesReferralLinkCopied();
        }

        /// <summary>
        /// Only reports the screen view, without waiting for it, and then completes at once.
        /// </summary>
        internal override Task ActivateAsync()
        {
            _referralAnalyticsController.SendReferralWithSocialsScreenViewedAnalytics(_context.Reward, _context.OpenedVia).Forget();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The analytics call comes after the publish is awaited, so it is sent only once
        /// publishing has returned without throwing.
        /// </summary>
        private async Task OpenRewards()
        {
            await PublishMessageSilently(new ShowBrowserMessage(LinkType.Referral, false, true, false, "", BrowserMessageSource.Undefined));
            _referralAnalyticsController.SendRewardCheckClickedAnalytics().Forget();
        }

        private async Task ShareOnFacebook()
        {
            await PublishBrowserMessage(SocialShareLinks.GetFacebookShareLink(Link));
        }

        private async Task ShareOnReddit()
        {
            await PublishBrowserMessage(SocialShareLinks.GetRedditShareLink(Link, _translatedSharingMessage));
        }

        private async Task ShareOnTwitter()
        {
            await PublishBrowserMessage(SocialShareLinks.GetTwitterShareLink(Link, _translatedSharingMessage));
        }

        /// <summary>
        /// Passes the screen's link, reward and entry point on to the dialog in a fresh context
        /// object.
        /// </summary>
        private async Task ShowShareOnDiscord()
        {
            var context = new ReferralShareOnDiscordDialogContext
            {
                Link = _context.Link,
                Reward = _context.Reward,
                OpenedVia = _context.OpenedVia
            };

            await _dialogNotifier.Show<ReferralShareOnDiscordDialogViewModel>(ProductType.General, context);
        }

        /// <summary>
        /// All three web shares go through here, each with a URL already built by SocialShareLinks.
        /// </summary>
        private async Task PublishBrowserMessage(string url)
        {
            await PublishMessageSilently(new ShowBrowserMessage(url, false));
        }

        /// <summary>
        /// Months passes the month payout as the translation argument; for example,
        /// PossibleMonthPayout = 3 formats the RewardMonths title with 3. MoneyAndMonths passes the
        /// money payout first, then the months. Any other value, including None, uses the no-reward
        /// title with no arguments.
        /// </summary>
        private ITranslation GetTitleTranslation(ReferralWithSocialsContext context)
        {
            return context.Reward switch
            {
                RewardType.Months => GetTranslation("Referral_WithSocials_Title_RewardMonths", context.PossibleMonthPayout),
                RewardType.MoneyAndMonths => GetTranslation("Referral_WithSocials_Title_RewardMoneyAndMonths", context.PossibleMoneyPayout, context.PossibleMonthPayout),
                _ => GetTranslation("Referral_WithSocials_Title_NoReward")
            };
        }

        /// <summary>
        /// Rewards other than Months and MoneyAndMonths get an EmptyTranslation rather than null,
        /// so bindings always receive an object.
        /// </summary>
        private ITranslation GetStepTwoTranslation(RewardType context)
        {
            return context switch
            {
                RewardType.Months => GetTranslation("Referral_WithSocials_StepTwo_RewardMonths"),
                RewardType.MoneyAndMonths => GetTranslation("Referral_WithSocials_StepTwo_RewardMoneyAndMonths"),
                _ => new EmptyTranslation()
            };
        }

        private ITranslation GetStepThreeTranslation(RewardType context)
        {
            return context switch
            {
                RewardType.Months => GetTranslation("Referral_WithSocials_StepThree_RewardMonths"),
                RewardType.MoneyAndMonths => GetTranslation("Referral_WithSocials_StepThree_RewardMoneyAndMonths"),
                _ => new EmptyTranslation()
            };
        }

        private string GetTranslatedSharingMessage()
        {
            return GetTranslation("Referral_ShareOnSocials_Text").Text;
        }

        /// <summary>
        /// These send methods return a completed task at once and do not wait on analytics, so the
        /// share action is not delayed by reporting.
        /// </summary>
        private Task SendShareOnFacebookClickedEvent()
        {
            _referralAnalyticsController.SendShareOnFacebookClickedAnalytics(_context.Reward, _context.OpenedVia).Forget();
            return Task.CompletedTask;
        }

        private Task SendShareOnDiscordClickedEvent()
        {
            _referralAnalyticsController.SendShareOnDiscordClickedAnalytics(_context.Reward, _context.OpenedVia).Forget();
            return Task.CompletedTask;
        }

        private Task SendShareOnRedditClickedEvent()
        {
            _referralAnalyticsController.SendShareOnRedditClickedAnalytics(_context.Reward, _context.OpenedVia).Forget();
            return Task.CompletedTask;
        }

        private Task SendShareOnTwitterClickedEvent()
        {
            _referralAnalyticsController.SendShareOnTwitterClickedAnalytics(_context.Reward, _context.OpenedVia).Forget();
            return Task.CompletedTask;
        }
    }
}
