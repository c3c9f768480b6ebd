/*
 * Runs the antivirus screen where the user decides which protections to enable. The primary
 * command, and the turn-on button of the skip-confirmation dialog, complete the step with all
 * three protections on. The dialog's skip button, and the extra action given to the exit dialog,
 * complete it with all three off. The manage-protections dialog sets them one by one. Two
 * event-aggregator messages drive navigation: chosen preferences move the flow forward, and a
 * setup failure from rejected admin rights moves it back and offers to restart installation.
 * Analytics events go under "av_protections_screen".
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Startup.Messages;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Antivirus;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus
{
    public class AntivirusManageProtectionsViewModel : OnboardingFeatureBaseViewModel, IHandle<AntivirusSetupFinished>, IHandle<AntivirusProtectionPreferencesSelected>
    {
        private readonly IDialogNotifier _dialogNotifier;
        private readonly IAntivirusOnboardingService _onboardingService;

        public AntivirusManageProtectionsViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IOnboardingScreenService onboardingScreenService, IDialogNotifier dialogNotifier, IAntivirusOnboardingService onboardingService) : base(eventAggregator, analyticsController, onboardingScreenService)
        {
            _dialogNotifier = dialogNotifier;
            _onboardingService = onboardingService;
        }

        public async Task HandleAsync(AntivirusProtectionPreferencesSelected message, CancellationToken cancellationToken)
        {
            // Realtime protection picks the route. If it is on, the flow goes to the next screen;
            // if it is off, it jumps straight to the last screen.
            if (message.ShouldStartRealtimeProtection)
            {
                await PublishMessageSilently(new NextScreen());
                return;
            }

            await PublishMessageSilently(new LastScreen());
        }

        public async Task HandleAsync(AntivirusSetupFinished message, CancellationToken cancellationToken)
        {
            // The property pattern is false for a successful setup and for every other failure
            // reason, so only rejected admin rights are handled below.
            var wasAdminRightsReject = message is { WasSuccess: false, Reason: FailureReason.AdminRightsRejected };

            if (!wasAdminRightsReject)
            {
                return;
            }

            // The flow goes back one screen before the dialog that offers to restart installation
            // is awaited.
            await PublishMessageSilently(new PreviousScreen());
            await ShowAdminRightsRejectedDialog();
        }

        public override async Task PrimaryCommand()
        {
            SendAntivirusProtectionsScreenEvent("turn_on");
            await TurnOnAllProtectionsAndCompleteStep();
        }

        public override async Task SecondaryCommand()
        {
            SendAntivirusProtectionsScreenEvent("skip_antivirus");
            await ShowConfirmationDialog();
        }

        public override async Task ExitCommand()
        {
            // Replaces the default exit with the shared exit dialog. Its ExtraAction callback
            // completes this step with all protections off.
            await PublishMessageSilently(new ShowExitOnboardingDialog
            {
                ExtraAction = async () => await TurnOffAllProtectionsAndCompleteStep()
            });
        }

        public override Task AfterExitCommand()
        {
            SendAntivirusProtectionsScreenEvent("exit_setup");
            return Task.CompletedTask;
        }

        public async Task ShowManageProtectionsDialog()
        {
            SendAntivirusProtectionsScreenEvent("manage_protections");
            // The dialog is resolved by type. Its own SavePreferences completes the step with the
            // individually chosen values.
            await _dialogNotifier.Show<ManageProtectionsDialogViewModel>(ProductType.General);
        }

        private async Task TurnOffAllProtectionsAndCompleteStep()
        {
            // Arguments follow the order used by the dialog: net protection, realtime protection,
            // scheduled scans.
            await _onboardingService.CompleteStepWithPreferences(false, false, false);
        }

        private async Task TurnOnAllProtectionsAndCompleteStep()
        {
            await _onboardingService.CompleteStepWithPreferences(true, true, true);
        }

        private void StartAntivirusSetup()
        {
            // Void so that it can serve as the admin-rights dialog's action. The installation task
            // is not awaited.
            _onboardingService.StartAntivirusInstallation().Forget();
        }

        private async Task ShowConfirmationDialog()
        {
            // Both buttons complete the step: turn-on with all protections enabled, skip-for-now
            // with all of them disabled.
            await _dialogNotifier.Show(ProductType.General, new DialogModel
            {
                Type = DialogIconType.Info,
                MainText = Texts.DynamicOnboarding_Antivirus_ManageProtectionScreen_ConfirmationDialog_Title,
                Description = Texts.DynamicOnboarding_Antivirus_ManageProtectionScreen_ConfirmationDialog_Description,
                PrimaryAction = (Texts.DynamicOnboarding_Common_TurnOn, async () => { await TurnOnAllProtectionsAndCompleteStep(); }),
                SecondaryAction = (Texts.DynamicOnboarding_Common_SkipForNow, async () => { await TurnOffAllProtectionsAndCompleteStep(); }),
                DialogContext = new OnboardingDialogContext(),
            });
        }

        private async Task ShowAdminRightsRejectedDialog()
        {
            // The dialog offers only a secondary action, which restarts antivirus installation
            // through StartAntivirusSetup.
            await _dialogNotifier.Show(ProductType.General, new DialogModel
            {
                Type = DialogIconType.Warning,
                MainText = Texts.AntivirusSetup_AdminRightsRejected_Message,
                Description = Texts.AntivirusSetup_AdminRightsRejected_Description,
                SecondaryAction = (Texts.AntivirusSetup_AdminRightsRejected_SecondaryAction, StartAntivirusSetup),
                DialogContext = new OnboardingDialogContext(),
            });
        }

        private void SendAntivirusProtectionsScreenEvent(string label)
        {
            AnalyticsController.TriggerOnboardingEvent(new EventData { Action = "av_protections_screen", Label = label }).Forget();
        }
    }
}
