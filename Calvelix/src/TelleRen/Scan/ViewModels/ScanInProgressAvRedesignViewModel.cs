/*
 * Drives the scan-in-progress screen. It shows a preparing or scanning title, the latest scan's
 * threats from the threat store and their count, and offers cancel and open-quarantine actions.
 * Aggregator events keep it current: FileScanStarted switches the title to scanning,
 * ThreatsChanged and ThreatsResolved recount the threats, and ManualScanFinished navigates to the
 * first antivirus screen. The threat list is read live from ThreatsStore, so RefreshThreatCount
 * raises the change for Threats and copies its count into ThreatsCount together. Cancelling asks
 * for confirmation in a dialog, then navigates home before asking the scan client to cancel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Contracts.Threats.Events;
using TelleRen.Analytics;
using TelleRen.Quarantine.ViewModels;
using TelleRen.Threats;
using TelleRen.Threats.Events;
using TelleRen.Threats.Models;
using TelleRen.Scan.Models;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Common.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Routing;
using Calvelix.Routing.Models;
using Calvelix.Application.Languages;

namespace TelleRen.Scan.ViewModels;

public class ScanInProgressAvRedesignViewModel : AppScreen, IMinimizable, IWithHeader,
    IHandle<ManualScanFinished>,
    IHandle<FileScanStarted>,
    IHandle<ThreatsChanged>,
    IHandle<ThreatsResolved>
{
    private readonly IAppNavigator _appNavigator;
    private readonly IAntivirusAnalytics _antivirusAnalytics;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly ITranslation _preparingToScanTitle;
    private readonly IScanClient _scanClient;
    private readonly ITranslation _scanningDeviceTitle;
    private ITranslation _scanTypeTranslation;
    private ITranslation _titleTranslation;
    /// <summary>
    /// Backing field for ThreatsCount: a snapshot of Threats.Count, updated only through
    /// RefreshThreatCount.
    /// </summary>
    private long _threatsFound;

    public ScanInProgressAvRedesignViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IScanClient scanClient, IScanDataModel scanDataModel,
        IDialogNotifier dialogNotifier, IThreatsStore threatsStore, IAntivirusAnalytics antivirusAnalytics,
        IAppNavigator appNavigator) : base(eventAggregator, analyticsController)
    {
        ScanDataModel = scanDataModel;
        _scanClient = scanClient;
        _dialogNotifier = dialogNotifier;
        _antivirusAnalytics = antivirusAnalytics;
        _appNavigator = appNavigator;
        ThreatsStore = threatsStore;

        _preparingToScanTitle = GetTranslation("Antivirus_ScanInProgress_PreparingToScanTitle");
        _scanningDeviceTitle = GetTranslation("Antivirus_ScanInProgress_ScanningTitle");
        // Starts in the preparing state. The title changes to scanning when the first
        // FileScanStarted arrives, or in ScreenOpened when the scan is already scanning.
        UpdateScanStatus(true);

        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_ScanInProgress_Title")
        };
    }
    
    public ITranslation ScanTypeTranslation
    {
        get => _scanTypeTranslation;
        set => Set(ref _scanTypeTranslation, value);
    }

    public ITranslation TitleTranslation
    {
        get => _titleTranslation;
        set => Set(ref _titleTranslation, value);
    }
    
    public long ThreatsCount
    {
        get => _threatsFound;
        set => Set(ref _threatsFound, value);
    }

    /// <summary>
    /// Reads through to the store on every get; the view re-reads it only when RefreshThreatCount
    /// raises a change for Threats.
    /// </summary>
    public IReadOnlyList<ThreatModel> Threats => ThreatsStore.AllLatestScanThreats;
    public IScanDataModel ScanDataModel { get; }
    public IThreatsStore ThreatsStore { get; }

    /// <summary>
    /// A new delegate is built on each get. The dialog's primary action first navigates to the
    /// first antivirus screen and then cancels the scan; the secondary action is empty, so
    /// declining leaves the scan running.
    /// </summary>
    public Func<Task> CancelScan => async () =>
    {
        await _dialogNotifier.Show(ProductType.General, new DialogModel
        {
            Type = DialogIconType.Info,
            PrimaryAction = (Texts.Antivirus_CancelScan_PrimaryText, async () =>
            {
                await OpenAntivirus();
                await _scanClient.CancelScan();
            }),
            SecondaryAction = (Texts.Antivirus_CancelScan_SecondaryText, () => { }),
            MainText = Texts.Antivirus_ScanInProgress_CancelScanMessage,
            Description = null
        });
    };

    public Func<Task> OpenQuarantine => async () =>
    {
        // The analytics event is sent only after the navigation to quarantine completes; a failing
        // navigation skips it.
        await _appNavigator.OpenScreen<QuarantineAvRedesignViewModel>();
        _antivirusAnalytics.TriggerViewQuarantineClickEvent();
    };

    /// <summary>
    /// Every such event re-applies the scanning title; Caliburn's Set raises no change when that
    /// title is already shown.
    /// </summary>
    public Task HandleAsync(FileScanStarted message, CancellationToken cancellationToken)
    {
        UpdateScanStatus(false);
        return Task.CompletedTask;
    }

    public async Task HandleAsync(ManualScanFinished message, CancellationToken cancellationToken)
    {
        // A finished scan leaves this screen for the first screen of the antivirus main router.
        await OpenAntivirus();
    }
    
    public Task HandleAsync(ThreatsChanged message, CancellationToken cancellationToken)
    {
        RefreshThreatCount();
        return Task.CompletedTask;
    }

    public Task HandleAsync(ThreatsResolved message, CancellationToken cancellationToken)
    {
        RefreshThreatCount();
        return Task.CompletedTask;
    }

    private async Task OpenAntivirus()
    {
        await _appNavigator.GoToFirstScreen(RouterType.AntivirusMain);
    }

    /// <summary>
    /// true selects the preparing title, false selects the scanning title.
    /// </summary>
    private void UpdateScanStatus(bool isPreparing)
    {
        TitleTranslation = isPreparing ? _preparingToScanTitle : _scanningDeviceTitle;
    }

    /// <summary>
    /// Re-syncs on every open, because events may have been missed while the screen was closed. The
    /// scanning title is shown once the scan state is Scanning, the preparing title before that.
    /// </summary>
    internal override Task ScreenOpened()
    {
        // Recounts first, so threats found while the screen was closed are shown on open.
        RefreshThreatCount();
        UpdateScanStatus(ScanDataModel.ScanState != InitializationStep.Scanning);
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Raises a change for Threats, then stores the store's current count. For example, if the
    /// store now holds 3 latest-scan threats, the view re-reads the list and ThreatsCount becomes
    /// 3.
    /// </summary>
    private void RefreshThreatCount()
    {
        NotifyOfPropertyChange(nameof(Threats));
        ThreatsCount = Threats.Count;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }
}
