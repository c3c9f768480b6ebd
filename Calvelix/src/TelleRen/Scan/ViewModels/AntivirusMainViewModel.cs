/*
 * Picks which screen the AntivirusMain router starts from, and runs that choice again on
 * activation and on each AntivirusServiceAvailabilityChanged, AntivirusSetupStarted or
 * CorruptedSetupDetected message. The checks run in a fixed order: feature availability (paywall),
 * then setup need (setup, repair or compatibility screens), then service connection (restart
 * screen), then whether a first scan is due, and finally home. Each branch returns after starting
 * its screen, so exactly one StartFrom runs per pass unless the service is reconnecting.
 * Separately, OnScreenOpened wraps screens that expose a header in a NavigationScreenViewModel
 * before activating them.
 */
using Caliburn.Micro;
using TelleRen.Analytics;
using TelleRen.Home.ViewModels;
using TelleRen.Restart.ViewModels;
using TelleRen.Scan.DragAndDrop;
using TelleRen.Scan.Models;
using TelleRen.Scan.ViewModels;
using TelleRen.Setup.ViewModels;
using TelleRen.Support.ViewModels;
using Calvelix.AntivirusService.Contracts.Setup.Events;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.Infrastructure.Antivirus.Compatibility.Models;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Infrastructure.Antivirus.Setup.Models;
using Calvelix.Infrastructure.Common.ServiceCommunication.Models;
using Calvelix.Routing;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Paywall.ViewModels;

namespace TelleRen.Scan.ViewModels;

public class AntivirusMainViewModel : MainConductorViewModelBase, IHandle<AntivirusServiceAvailabilityChanged>, IHandle<AntivirusSetupStarted>, IHandle<CorruptedSetupDetected>
{
    private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;
    private readonly IAntivirusHubConnectionManager _antivirusConnectionManager;
    private readonly IAntivirusSetupProcessManager _antivirusSetupProcessManager;
    private readonly IScanClient _scanClient;
    private readonly IViewModelProvider _viewModelProvider;
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
    private readonly IAnalyticsController _analyticsController;
    /// <summary>
    /// Backing field for ScanViewModel; Set raises the property change notification only through
    /// the setter.
    /// </summary>
    private Screen _scanViewModel;

    public AntivirusMainViewModel(
       IAntivirusHubConnectionManager antivirusConnectionManager,
       IAntivirusSetupProcessManager antivirusSetupProcessManager,
       IScanClient scanClient,
       IAntivirusCompatibilityChecker antivirusCompatibilityChecker,
       IViewModelProvider viewModelProvider,
       IGlobalRouter globalRouter,
       IDragAndDropHandler dragAndDropHandler,
       IFeatureAvailabilityProvider featureAvailabilityProvider,
       IAnalyticsController analyticsController)
        : base(globalRouter, RouterType.AntivirusMain)
    {
        _antivirusConnectionManager = antivirusConnectionManager;
        _antivirusSetupProcessManager = antivirusSetupProcessManager;
        _scanClient = scanClient;
        _antivirusCompatibilityChecker = antivirusCompatibilityChecker;
        _viewModelProvider = viewModelProvider;
        DragAndDropHandler = dragAndDropHandler;
        _featureAvailabilityProvider = featureAvailabilityProvider;
        _analyticsController = analyticsController;
    }

    public IDragAndDropHandler DragAndDropHandler { get; }
    protected override System.Type[] ScreensNotToClose { get; } =
    [
        typeof(AntivirusSetupMainViewModel),
        typeof(FirstQuickScanViewModel),
        typeof(AntivirusHomeViewModel)
    ];

    public Screen ScanViewModel
    {
        get { return _scanViewModel; }
        set { Set(ref _scanViewModel, value); }
    }

    public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
        => await RouteToAntivirusViewModel();

    public async Task HandleAsync(AntivirusSetupStarted message, CancellationToken cancellationToken)
        => await RouteToAntivirusViewModel();

    public async Task HandleAsync(CorruptedSetupDetected message, CancellationToken cancellationToken)
        => await RouteToAntivirusViewModel();

    protected override async Task OnActivate()
        => await RouteToAntivirusViewModel();

    protected override async Task OnScreenOpened(OpenedEventArgs opened)
    {
        // Screens without a header model are activated as they are, with no navigation frame
        // around them.
        if (opened.NewScreen is not IWithHeader withHeader)
        {
            await ActivateItemAsync(opened.NewScreen);
            return;
        }

        // The footer is optional: a screen that has a header but is not IWithFooter gets a null
        // footer.
        IWithFooter withFooter = opened.NewScreen as IWithFooter;
        NavigationScreenModel customScreen = new()
        {
            ScreenType = NavigationScreenType.Regular,
            ExitType = NavigationScreenExitType.None,
            Content = opened.NewScreen,
            IsBackButtonVisible = Router.TotalStackedScreens > 1,
            Footer = withFooter?.FooterModel,
            Header = withHeader?.HeaderModel,
        };

        var screenVm = CreateGenericCustomScreen(customScreen);
        await ActivateItemAsync(screenVm);
    }

    private NavigationScreenViewModel CreateGenericCustomScreen(NavigationScreenModel model)
        => _viewModelProvider.GetForView<NavigationScreenViewModel>(model);

    private async Task RouteToAntivirusViewModel()
    {
        var isAntivirusAvailable = await _featureAvailabilityProvider.IsFeatureAvailable(
            AvailableFeature.Antivirus);

        // An unavailable feature ends routing at the paywall, before the screen view event is
        // sent.
        if (isAntivirusAvailable == false)
        {
            await Router.StartFrom<AntivirusPaywallViewModel>();
            return;
        }

        // Forget lets routing continue without waiting for the analytics call.
        _analyticsController.TriggerScreenViewEvent("CalvelixOne", "Antivirus").Forget();

        // Setup is checked before the connection status, so setup or compatibility screens win
        // even when the service is disconnected.
        var showSetup = await ShouldShowSetup();

        if (showSetup)
        {
            await HandleSetupRequiredRouting();
            return;
        }

        var connectionStatus = _antivirusConnectionManager.ConnectionStatus;

        // Only Disconnected and Reconnecting are handled here; any other status falls through to
        // the first-scan check.
        switch (connectionStatus)
        {
            case ServiceConnectionStatus.Disconnected:
                await Router.StartFrom<AntivirusServiceRestartViewModel>();
                return;
            case ServiceConnectionStatus.Reconnecting:
                // While reconnecting, the current screen is left unchanged; a later
                // AntivirusServiceAvailabilityChanged message runs this route again.
                return;
        }

        bool isFirstScanRequired = await IsFirstScanRequired();

        if (isFirstScanRequired)
        {
            await Router.StartFrom<FirstQuickScanViewModel>();
            return;
        }

        await RouteToHomeViewModel();
    }

    private async Task<bool> IsFirstScanRequired()
    {
        // An unknown answer (null) counts as not scanning, so the first scan is still considered
        // required.
        bool isFirstScanRequired = !(await _scanClient.IsScanning())
            .GetValueOrDefault(false);

        // HasCompletedScan is asked only when no scan is running; e.g. scanning = true gives false
        // at once, while scanning = false and completed = null gives true.
        if (isFirstScanRequired)
        {
            isFirstScanRequired = !(await _scanClient.HasCompletedScan())
                .GetValueOrDefault(false);
        }

        return isFirstScanRequired;
    }

    private async Task RouteToHomeViewModel()
        => await Router.StartFrom<AntivirusHomeViewModel>();

    private async Task HandleSetupRequiredRouting()
    {
        var antivirusCompatibility = _antivirusCompatibilityChecker.AntivirusCompatibilityStatus;
        // Supported systems go on to setup or repair; each listed unsupported status has its own
        // explanation screen.
        switch (antivirusCompatibility)
        {
            case AntivirusCompatibilityStatus.Supported:
                await OpenSetupRequired();
                break;
            case AntivirusCompatibilityStatus.WindowsVersionNotSupported:
            case AntivirusCompatibilityStatus.DotNetNotInstalled:
            case AntivirusCompatibilityStatus.DotNetInstallationFailed:
                await Router.StartFrom<WindowsUpdateRequiredAntivirusViewModel>();
                break;
            case AntivirusCompatibilityStatus.AcsNotSupported:
                await Router.StartFrom<UnsupportedAcsAntivirusViewModel>();
                break;
            // Only the ARM64 check asks for a newer Windows.
            case AntivirusCompatibilityStatus.WindowsVersionUpdateRequired:
                await Router.StartFrom<UnsupportedArmAntivirusViewModel>();
                break;
            default:
                // Any status not listed above throws, so a new AntivirusCompatibilityStatus value
                // must get a case here.
                throw new InvalidEnumArgumentException(nameof(antivirusCompatibility), (int)antivirusCompatibility, typeof(AntivirusCompatibilityStatus));
        }
    }

    private async Task OpenSetupRequired()
    {
        SetupState state = await _antivirusSetupProcessManager.GetSetupState();
        // Only SetupRepairRequired leads to the repair screen; every other state opens the regular
        // setup flow.
        if (state == SetupState.SetupRepairRequired)
        {
            await Router.StartFrom<AntivirusRepairRequiredViewModel>();
            return;
        }

        await Router.StartFrom<AntivirusSetupMainViewModel>();
    }

    private async Task<bool> ShouldShowSetup()
    {
        // A running or failed setup short-circuits the asynchronous IsSetupRequired query, so a
        // failed setup keeps the user on setup screens.
        if (_antivirusSetupProcessManager.IsSetupInProgress || _antivirusSetupProcessManager.LastSetupFailed)
            return true;

        return await _antivirusSetupProcessManager.IsSetupRequired();
    }
}
