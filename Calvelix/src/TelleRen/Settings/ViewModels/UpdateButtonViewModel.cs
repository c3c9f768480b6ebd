/*
 * Backs the virus-database update button. It tracks how long ago the database was last updated,
 * whether a scan is running and whether the network is available, and it lets the user start a
 * manual update from a warning dialog. These values are seeded when the screen initializes and
 * activates. Afterwards, event-aggregator messages keep them current: scan start and finish,
 * update completion and network changes. The dialog is handed the update as a callback.
 */
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Antivirus.Clients;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Application;
using Calvelix.Dialogs;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Utilities.Timing;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Contracts.Update.Events;
using Calvelix.Utilities;
using Calvelix.AntivirusService.Contracts.Update.Models;
using Calvelix.Application.Resources;
using Calvelix.Dialogs.DialogTemplate;

namespace TelleRen.Settings.ViewModels;

public sealed class UpdateButtonViewModel(IEventAggregator eventAggregator,
    IAnalyticsController analyticsController,
    IAntivirusUpdateManager antivirusUpdateManager,
    INetworkObserver networkObserver,
    ITimeProvider timeProvider,
    ILegacyDialogManager dialogManager,
    IScanClient scanClient) :
    AppScreen(eventAggregator, analyticsController),
    IHandle<FileScanStarted>,
    IHandle<ScanInitializationStarted>,
    IHandle<ManualScanFinished>,
    IHandle<UpdateCompleted>,
    IHandle<NetworkAvailabilityChanged>
{
    private readonly IAntivirusUpdateManager _antivirusUpdateManager = antivirusUpdateManager;
    private readonly INetworkObserver _networkObserver = networkObserver;
    private readonly ITimeProvider _timeProvider = timeProvider;
    private readonly ILegacyDialogManager _dialogManager = dialogManager;
    private readonly IScanClient _scanClient = scanClient;
    /// <summary>
    /// Null until a last-update date is known. It holds the age of that update at the moment it was
    /// computed and is only recalculated on activation or on a successful UpdateCompleted message.
    /// </summary>
    private TimeSpan? _timeAgoVirusDbUpdated;
    private bool _isNetworkAvailable;
    private bool _isScanning;

    public TimeSpan? TimeAgoVirusDbUpdated
    {
        get => _timeAgoVirusDbUpdated;
        private set => Set(ref _timeAgoVirusDbUpdated, value);
    }

    public bool IsScanning
    {
        get => _isScanning;
        set => Set(ref _isScanning, value);
    }

    public bool IsNetworkAvailable
    {
        get => _isNetworkAvailable;
        set => Set(ref _isNetworkAvailable, value);
    }

    /// <summary>
    /// Scan start and scan initialization both set scanning to true. Only ManualScanFinished clears
    /// it, so IsScanning stays true until that message arrives or a later activation query says
    /// otherwise.
    /// </summary>
    public Task HandleAsync(FileScanStarted message, CancellationToken cancellationToken)
    {
        UpdateScanStatus(true);
        return Task.CompletedTask;
    }

    public Task HandleAsync(ManualScanFinished message, CancellationToken cancellationToken)
    {
        UpdateScanStatus(false);
        return Task.CompletedTask;
    }

    public Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
    {
        IsNetworkAvailable = message.IsAvailable;
        return Task.CompletedTask;
    }

    public Task HandleAsync(ScanInitializationStarted message, CancellationToken cancellationToken)
    {
        UpdateScanStatus(true);
        return Task.CompletedTask;
    }

    /// <summary>
    /// A failed update leaves the previous age in place. Any other result recomputes the age from
    /// FinishedAt; for example, an update finished at 10:00 with the current time at 10:05 gives
    /// five minutes.
    /// </summary>
    public Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken)
    {
        if (message.Result != UpdaterResult.Error)
        {
            SetTimeAgoVirusDbUpdated(message.FinishedAt);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// TriggerUpdate is passed as the dialog manager's final callback argument, so the update check
    /// runs only if the dialog invokes that callback.
    /// </summary>
    public async Task ShowManualUpdateDialog()
    {
        await _dialogManager.Show(
            DialogIconType.Warning,
            Texts.Antivirus_ManualUpdateDialog_Message,
            Texts.Antivirus_ManualUpdateDialog_Description,
            null,
            Texts.OkScreen_ButtonText_GotIt,
            Texts.Antivirus_ManualUpdateDialog_SecondaryActionText,
            null,
            null,
            async () => await TriggerUpdate()
        );
    }

    /// <summary>
    /// A failed scan-state query leaves IsScanning unchanged. The last-update age is refreshed
    /// next, so both values reflect the service state at activation time.
    /// </summary>
    internal override async Task ActivateAsync()
    {
        (await _scanClient.IsScanning()).OnSuccess(isScanning => IsScanning = isScanning);
        await UpdateTimeAgoVirusDbUpdated();
    }

    /// <summary>
    /// Seeds availability from the observer's current value; after that, NetworkAvailabilityChanged
    /// messages keep it in step.
    /// </summary>
    internal override Task InitializeAsync()
    {
        IsNetworkAvailable = _networkObserver.IsNetworkAvailable;
        return Task.CompletedTask;
    }

    private void UpdateScanStatus(bool isScanning)
    {
        IsScanning = isScanning;
    }

    private async Task TriggerUpdate()
    {
        // The analytics task is handed to Forget instead of being awaited, so the update check
        // does not wait on it.
        AnalyticsController.TriggerButtonClickEvent("AntivirusUpdateDatabase").Forget();
        await _antivirusUpdateManager.ManualCheckForUpdates();
    }

    private async Task UpdateTimeAgoVirusDbUpdated()
    {
        SetTimeAgoVirusDbUpdated(await GetLastUpdateDate());
    }

    private async Task<DateTime?> GetLastUpdateDate()
    {
        return await _antivirusUpdateManager.GetLastUpdateDateTime();
    }

    /// <summary>
    /// Null input returns early and keeps the last known age. For example, a current time of 14:00
    /// UTC and a last update at 11:30 give 2h30m. A last-update time later than now gives a
    /// negative span.
    /// </summary>
    private void SetTimeAgoVirusDbUpdated(DateTime? lastUpdate)
    {
        if (lastUpdate == null)
        {
            return;
        }

        DateTime now = _timeProvider.NowUtc();

        TimeAgoVirusDbUpdated = now - lastUpdate;
    }
}
