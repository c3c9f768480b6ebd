/*
 * Backs the help section of settings. InitializeAsync loads the dark mode flag and whether the
 * subscription is valid, which decides if onboarding can be restarted. ActivateAsync sends a
 * screen view and recomputes whether antivirus repair is offered; that requires both feature
 * availability and a setup state other than NotSetup. Repair starts from a confirmation dialog
 * whose button navigates to the antivirus router and then sends StartRepairCommand through
 * MediatR. Restarting onboarding resets the onboarding service under a loader, then either starts
 * the survey and opens the VPN router or shows a generic error.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Reactive.Bindings;
using TelleRen.Setup.Commands;
using Calvelix.Application;
using Calvelix.Application.Processes;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Extensions;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Subscriptions;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Infrastructure.Antivirus.Setup.Models;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Reactive;

namespace Calvelix.Settings.ViewModels;

public class HelpSettingsViewModel : AppScreen, IWithHeader, IDisposable
{
    private readonly ApplicationProcess _process;
    private readonly SettingsStorage _settingsStorage;
    private readonly IDynamicOnboardingService _dynamicOnboardingService;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly ISubscriptionManager _subscriptionManager;
    private readonly IAnalyticsController _analyticsController;
    private readonly IAppNavigator _appNavigator;
    private readonly IMediator _mediator;
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
    private readonly IAntivirusSetupProcessManager _antivirusSetupProcessManager;

    /// <summary>
    /// Starts false, so the repair entry stays hidden until SetAntivirusRepairStatus has run.
    /// </summary>
    public IReactiveProperty<bool> IsAntivirusRepairAvailable { get; } = new ReactivePropertySlim<bool>(false);

    /// <summary>
    /// Also false until InitializeAsync has checked the subscription.
    /// </summary>
    public IReactiveProperty<bool> CanShowOnboarding { get; } = new ReactivePropertySlim<bool>(false);

    /// <summary>
    /// Holds the default false until InitializeAsync reads the stored setting.
    /// </summary>
    public IReactiveProperty<bool> IsDarkMode { get; } = new ReactiveProperty<bool>();

    public HelpSettingsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ApplicationProcess process,
        SettingsStorage settingsStorage,
        IDynamicOnboardingService dynamicOnboardingService,
        IDialogNotifier dialogNotifier,
        ISubscriptionManager subscriptionManager,
        IAppNavigator appNavigator,
        IFeatureAvailabilityProvider featureAvailabilityProvider,
        IAntivirusSetupProcessManager antivirusSetupProcessManager,
        IMediator mediator)
        : base(eventAggregator, analyticsController)
    {
        _analyticsController = analyticsController;
        _process = process;
        _settingsStorage = settingsStorage;
        _dynamicOnboardingService = dynamicOnboardingService;
        _dialogNotifier = dialogNotifier;
        _subscriptionManager = subscriptionManager;
        _appNavigator = appNavigator;
        _featureAvailabilityProvider = featureAvailabilityProvider;
        _antivirusSetupProcessManager = antivirusSetupProcessManager;
        _mediator = mediator;

        HeaderModel = new NavigationScreenHeaderModel { HeaderText = GetTranslation(SettingsTexts.GetHelp) };
    }

    /// <summary>
    /// Disposes the three reactive properties this view model created; the injected services are
    /// not disposed here.
    /// </summary>
    public void Dispose()
    {
        CanShowOnboarding.Dispose();
        IsDarkMode.Dispose();
        IsAntivirusRepairAvailable.Dispose();
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    public async Task OpenDiagnostics()
    {
        // The diagnostics event is sent only after the process call completes, so it is not
        // recorded if Execute throws.
        await _process.Execute(ProcessType.DiagnosticsOpen);
        _analyticsController.TriggerEvent("HelpSettings", "Diagnostics").Forget();
    }

    public async Task RepairAntivirus()
    {
        await ShowRepairAntivirusConfirmationDialog();
    }

    public async Task OpenOnboarding()
    {
        // The restart event is sent before the reset, so it is recorded even when the reset fails.
        _analyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "restart",
            Label = "settings"
        }).Forget();

        // The delegate awaits the reset, the survey start, the navigation and the error dialog
        // before it returns.
        await _dialogNotifier.ShowLoaderWhile(async () =>
        {
            var resetResult = await _dynamicOnboardingService.Reset();

            // On success the survey is started first, and navigation to the VPN router follows
            // once it completes.
            await resetResult.OnSuccessAsync(async () =>
            {
                await _dynamicOnboardingService.StartSurvey(true);

                await _appNavigator.GoToRouter(RouterType.Vpn);
            });

            await resetResult.OnFailureAsync(async () =>
            {
                await ShowGenericOnboardingErrorDialog();
            });
        });
    }

    public async Task ShowPrivacyPolicy()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.PrivacyPolicy));
    }

    public async Task ShowTermsOfService()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.TermsOfService));
    }

    public async Task ShowHelpGuides()
    {
        await _appNavigator.OpenScreen<HelpGuidesViewModel>();
    }

    public async Task ShowHelpOptions()
    {
        await _appNavigator.OpenScreen<HelpOptionsViewModel>();
    }

    internal override async Task ActivateAsync()
    {
        _analyticsController.TriggerScreenViewEvent("SettingsHelp").Forget();
        // Repair availability is recomputed on every activation, so a change in the antivirus
        // setup state shows the next time the screen is activated.
        await SetAntivirusRepairStatus();
    }

    internal override async Task InitializeAsync()
    {
        IsDarkMode.Value = await _settingsStorage.GetIsDarkMode();
        // Onboarding restart is offered only with a valid subscription, and this is read once, at
        // initialization.
        CanShowOnboarding.Value = await _subscriptionManager.IsSubscriptionValid();
    }

    private async Task SetAntivirusRepairStatus()
    {
        bool isAntivirusInstalled = await IsAntivirusInstalled();
        bool isAvailable = await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Antivirus);
        // Both checks are awaited even when the feature is unavailable; for example, an available
        // feature with state NotSetup still gives false.
        IsAntivirusRepairAvailable.Value = isAvailable && isAntivirusInstalled;
    }

    private async Task StartRepair()
    {
        // Navigation comes first, so the antivirus main router is already showing when the repair
        // command is sent.
        await _appNavigator.GoToFirstScreen(RouterType.AntivirusMain);
        await _mediator.Send(new StartRepairCommand());
    }

    private async Task<bool> IsAntivirusInstalled()
    {
        SetupState setupState = await _antivirusSetupProcessManager.GetSetupState();
        // Any state other than not set up counts as installed, including partial setup states.
        return setupState is not SetupState.NotSetup;
    }

    private async Task ShowGenericOnboardingErrorDialog()
    {
        // The Try again action does nothing by itself; another attempt means invoking
        // OpenOnboarding again.
        await _dialogNotifier.Show(ProductType.General, new DialogModel
        {
            Type = DialogIconType.Warning,
            MainText = Application.Resources.Texts.DynamicOnboarding_GenericError_SomethingWentWrong,
            Description = Application.Resources.Texts.DynamicOnboarding_GenericError_SomethingWentWrongDetails,
            PrimaryAction = (Application.Resources.Texts.TryAgain, () => { }),
        });
    }

    private async Task ShowRepairAntivirusConfirmationDialog()
    {
        // Shown under ProductType.Settings, unlike the onboarding error, which uses General; the
        // button awaits StartRepair.
        await _dialogNotifier.Show(ProductType.Settings, new DialogModel
        {
            Type = DialogIconType.Info,
            MainText = Application.Resources.Texts.Antivirus_Setup_RepairAntivirusConfirmationDialog_Title,
            Description = FormatRepairAntivirusDescriptionText(),
            PrimaryAction =
            (
                Application.Resources.Texts.Antivirus_Setup_RepairAntivirusConfirmationDialog_ButtonText,
                async () => { await StartRepair(); }
            ),
        });
    }

    /// <summary>
    /// Joins the two description texts with a blank line between them.
    /// </summary>
    private static string FormatRepairAntivirusDescriptionText()
    {
        return $"{Application.Resources.Texts.Antivirus_Setup_RepairAntivirusConfirmationDialog_Description1}\n\n{Application.Resources.Texts.Antivirus_Setup_RepairAntivirusConfirmationDialog_Description2}";
    }
}
