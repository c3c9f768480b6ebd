/*
 * Shows a one-time net protection onboarding to existing antivirus users whose net protection is
 * not initialized, by one of two paths. On app start it waits the configured timeout and then, on
 * the UI thread, shows a notification unless the antivirus screen is already in front. When the
 * antivirus main screen opens, it shows an onboarding dialog instead. Each path saves the shared
 * NetProtectionOnboarding flag after showing, and every entry point re-checks ShouldShowDialog, so
 * once the flag is saved neither path shows again. Both the dialog and the notification button
 * start net protection.
 */
namespace TelleRen.NetProtection.Managers
{
    using Calvelix.Application.Resources;
    using Calvelix.Infrastructure.Antivirus.Clients;
    using Calvelix.Domain.Application;
    using Calvelix.Domain.Application.Events;
    using Calvelix.Infrastructure.Antivirus.Setup;
    using Calvelix.Infrastructure.Dialogs;
    using Calvelix.Notifications.AntivirusNotifications;
    using Calvelix.Routing;
    using Calvelix.Utilities;
    using Calvelix.Utilities.Scheduling;
    using System.Threading;
    using System.Threading.Tasks;
    using Caliburn.Micro;
    using TelleRen.Scan.ViewModels;
    using Calvelix.Application.Initialization;
    using Calvelix.Features.Messages;
    using Calvelix.Routing.Events;

    public class NetProtectionOnboardingManager :
        IHandle<AppStarting>,
        IHandle<ScreenOpened>
    {
        private readonly IAntivirusSettingsClient _settingsClient;
        private readonly IDialogSettingsRepository _dialogSettingsRepository;
        private readonly IScheduler _scheduler;
        private readonly INetProtectionDialogManager _netProtectionDialogManager;
        private readonly INetProtectionClient _netProtectionClient;
        private readonly IAntivirusSetupProcessManager _antivirusSetupProcessManager;
        private readonly IAntivirusNotificationManager _notificationManager;
        private readonly IGlobalRouter _globalRouter;
        private readonly IAppService _appService;
        private readonly IEventAggregator _eventAggregator;
        private readonly NetProtectionOptions _options;

        public NetProtectionOnboardingManager(
            IAntivirusSettingsClient settingsClient,
            IDialogSettingsRepository dialogSettingsRepository,
            IScheduler scheduler,
            INetProtectionDialogManager netProtectionDialogManager,
            INetProtectionClient netProtectionClient,
            NetProtectionOptions options,
            IAntivirusSetupProcessManager antivirusSetupProcessManager,
            IAntivirusNotificationManager notificationManager,
            IGlobalRouter globalRouter,
            IAppService appService,
            IEventAggregator eventAggregator )
        {
            _settingsClient = settingsClient;
            _dialogSettingsRepository = dialogSettingsRepository;
            _scheduler = scheduler;
            _netProtectionDialogManager = netProtectionDialogManager;
            _options = options;
            _antivirusSetupProcessManager = antivirusSetupProcessManager;
            _notificationManager = notificationManager;
            _globalRouter = globalRouter;
            _appService = appService;
            _eventAggregator = eventAggregator;
            _netProtectionClient = netProtectionClient;
        }

        public async Task HandleAsync( AppStarting message, CancellationToken cancellationToken )
        {
            // Checked before scheduling so that nothing is queued for users who don't qualify. It
            // is checked again when the timer fires, because the state may change during the
            // delay.
            if ( !await ShouldShowDialog() ) return;

            _scheduler.ExecuteAfter( _options.NetProtectionOnboardingTimeout, async () =>
            {
                // Execute.OnUIThreadAsync runs the notification on the UI thread, whatever thread
                // the scheduler calls back on.
                await Execute.OnUIThreadAsync( async () => { await ShowNetProtectionIntroductionNotification(); } );
            } );
        }

        public async Task HandleAsync( ScreenOpened message, CancellationToken cancellationToken )
        {
            if ( !await ShouldShowDialog() ) return;

            // Only the antivirus main screen gets the onboarding dialog.
            if ( message.NewScreen is not AntivirusMainViewModel ) return;

            // The dialog receives StartNetProtection as its callback. The flag is saved only after
            // the dialog call returns, so a throw from it leaves the onboarding pending.
            await _netProtectionDialogManager.ShowNetProtectionOnboardingDialog( StartNetProtection );
            await SaveDialogShown();
        }

        private async Task ShowNetProtectionIntroductionNotification()
        {
            if ( !await ShouldShowDialog() ) return;

            // If the window is visible with the antivirus screen active, the notification is
            // skipped and the flag is not saved, so the onboarding stays pending for a later
            // opening of that screen.
            if ( _appService.IsWindowVisible() && IsAntivirusOpen() ) return;

            await NotifyNetProtectionOnboarding();
            await SaveDialogShown();
        }

        private async Task<bool> ShouldShowDialog()
        {
            // All four conditions must hold. && evaluates them in order and stops at the first
            // false, so later service calls are skipped; for example, an already shown dialog
            // returns false without querying setup, settings or net protection.
            return await NeedsToShowDialog()
                   && await IsAntivirusInstalled()
                   && await IsOldAntivirusUser()
                   && await NeedsToInitializeNetProtection();
        }

        private async Task<bool> NeedsToShowDialog()
        {
            // A null answer means nothing is recorded and counts as not shown.
            return !( await _dialogSettingsRepository.GetIsDialogShown( "NetProtectionOnboarding" ) ?? false );
        }

        private async Task<bool> IsAntivirusInstalled()
        {
            // Installed means setup is neither required nor currently running.
            return !await _antivirusSetupProcessManager.IsSetupRequired() && !_antivirusSetupProcessManager.IsSetupInProgress;
        }

        private async Task<bool> IsOldAntivirusUser()
        {
            // An unknown answer defaults to true, which treats the user as a new-service user, so
            // no onboarding is shown.
            return !( await _settingsClient.IsNewAntivirusService() ).GetValueOrDefault( true );
        }

        private async Task<bool> NeedsToInitializeNetProtection()
        {
            // An unknown answer defaults to false, so net protection counts as needing
            // initialization.
            return !( await _netProtectionClient.IsInitialized() ).GetValueOrDefault( false );
        }

        private bool IsAntivirusOpen()
        {
            return _globalRouter.IsRootScreenActive<AntivirusMainViewModel>();
        }

        private async Task NotifyNetProtectionOnboarding()
        {
            await _notificationManager.Show( new NotificationModel
            {
                Type = AntivirusIconType.Safe,
                MainText = Texts.Antivirus_NetProtection_Introduction_TitleText,
                Description = Texts.Antivirus_NetProtection_Introduction_DescriptionText,
                PrimaryAction = (Texts.Antivirus_NetProtection_Introduction_ButtonText, async () =>
                {
                    // The antivirus feature is brought forward first, and net protection is
                    // started after that.
                    await ShowAntivirus();
                    await StartNetProtection();
                } )
            } );
        }
        
        private async Task ShowAntivirus()
        {
            // Publishes a request to show the antivirus feature, then raises the app window.
            await _eventAggregator.PublishOnUIThreadAsync( new ShowCalvelixOneFeatureMessage( OneFeature.Antivirus ) );
            _appService.BringAppToFront();
        }

        private async Task SaveDialogShown()
        {
            await _dialogSettingsRepository.SaveDialogShown( "NetProtectionOnboarding" );
        }

        private async Task StartNetProtection()
        {
            await _netProtectionClient.Start();
        }
        
    }
}
