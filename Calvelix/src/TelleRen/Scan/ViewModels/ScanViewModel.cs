/*
 * Hosts the antivirus main area. It creates a router of type AntivirusMain and, in response to
 * aggregator messages, switches its visible child among the status screen, the custom scan screen
 * and the scan-in-progress screen. The router's opened and closed hooks deactivate the outgoing
 * screen, activate the incoming one and publish it as ActiveItem, so every switch goes through the
 * router instead of setting ActiveItem directly. On activation it resumes the screen already open,
 * or asks the scan client whether a scan is running and picks scan-in-progress or status
 * accordingly.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using TelleRen.Scan.Messages;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Routing;
using Calvelix.Routing.Models;

namespace TelleRen.Scan.ViewModels;

public class ScanViewModel : AppScreen,
    IHandle<FileScanStarted>,
    IHandle<ScanInitializationStarted>,
    IHandle<ManualScanFinished>,
    IHandle<AntivirusServiceAvailabilityChanged>,
    IHandle<ShowCustomScanMessage>,
    IHandle<CancelCustomScanMessage>,
    IHandle<FileDragStarted>
{
    private readonly AntivirusStatusViewModel _antivirusStatusViewModel; 
    private readonly CustomScanViewModel _customScanViewModel;
    private readonly IRouter _router;
    private readonly IScanClient _scanClient;
    private readonly ScanInProgressViewModel _scanInProgressControl;
    private Screen _activeItem;

    public ScanViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IScanClient scanClient,
        AntivirusStatusViewModel antivirusStatusViewModel,
        ScanInProgressViewModel scanInProgressControl, CustomScanViewModel customScanViewModel,
        IGlobalRouter globalRouter)
        : base(eventAggregator, analyticsController)
    {
        _scanClient = scanClient;
        _antivirusStatusViewModel = antivirusStatusViewModel;
        _scanInProgressControl = scanInProgressControl;
        _customScanViewModel = customScanViewModel;
        // Uses Caliburn's DeactivateWith to tie the status screen's deactivation to this screen's.
        antivirusStatusViewModel.DeactivateWith(this);
        // OnScreenOpened and OnScreenClosed receive the router's open and close notifications; the
        // last hook does nothing.
        _router = globalRouter.CreateRouter(RouterType.AntivirusMain,
            this,
            OnScreenOpened,
            OnScreenClosed,
            () => Task.CompletedTask);
    }

    public Screen ActiveItem
    {
        get => _activeItem;
        set => Set(ref _activeItem, value);
    }

    public async Task HandleAsync(AntivirusServiceAvailabilityChanged message,
        CancellationToken cancellationToken)
    {
        // When the service goes away, every screen is closed. When it returns and a scan is
        // running, scan-in-progress is opened; otherwise nothing changes.
        if (!message.IsAvailable)
        {
            await _router.CloseAll();
        }
        else if ((await _scanClient.IsScanning()).ValueOrDefault)
        {
            await _router.Open(_scanInProgressControl);
        }
    }

    public async Task HandleAsync(CancelCustomScanMessage message, CancellationToken cancellationToken)
    {
        // If custom scan is still open after going back to the first screen, it was the first
        // screen itself, so the stack restarts from the status screen instead of leaving the user
        // on custom scan.
        await _router.GoBackToFirst();
        if (_router.Opened is CustomScanViewModel)
        {
            await _router.StartFrom(_antivirusStatusViewModel);
        }
    }
    
    public Task HandleAsync(FileDragStarted message, CancellationToken cancellationToken)
    {
        return _router.Open(_customScanViewModel);
    }

    public Task HandleAsync(FileScanStarted message, CancellationToken cancellationToken)
    {
        return _router.Open(_scanInProgressControl);
    }

    public Task HandleAsync(ManualScanFinished message, CancellationToken cancellationToken)
    {
        // A finished scan restarts the router from the status screen through StartFrom, the same
        // call used when a cancelled custom scan was first.
        return _router.StartFrom(_antivirusStatusViewModel);
    }

    public Task HandleAsync(ScanInitializationStarted message, CancellationToken cancellationToken)
    {
        // This event and FileScanStarted both open scan-in-progress, so whichever arrives first
        // shows it.
        return _router.Open(_scanInProgressControl);
    }
    
    public Task HandleAsync(ShowCustomScanMessage message, CancellationToken cancellationToken)
    {
        return _router.Open(_customScanViewModel);
    }

    internal override async Task ActivateAsync()
    {
        // For example, when reactivated with scan-in-progress already open, only that screen is
        // activated and the scan client is not queried.
        if (!_router.IsEmpty)
        {
            await _router.Opened.ActivateAsync();
        }
        else
        {
            Screen screenToOpen;
            if ((await _scanClient.IsScanning()).ValueOrDefault)
            {
                screenToOpen = _scanInProgressControl;
            }
            else
            {
                screenToOpen = _antivirusStatusViewModel;
            }

            await _router.Open(screenToOpen);
        }
    }

    private async Task OnScreenOpened(OpenedEventArgs args)
    {
        // PreviousScreen is null on the first open, so there is nothing to deactivate then.
        if (args.PreviousScreen != null)
        {
            await args.PreviousScreen.DeactivateAsync(false);
        }

        await args.NewScreen.ActivateAsync();
        // ActiveItem is set last, so the view switches to a screen that has already been
        // activated.
        ActiveItem = args.NewScreen;
    }

    private Task OnScreenClosed(ClosedEventArgs args)
    {
        // Only deactivates the closed screen; ActiveItem is changed later by the next open, not
        // here.
        return args.ClosedScreen.DeactivateAsync(false);
    }
}
