/*
 * Home screen of the antivirus section, made up of the statistics, protection history, quarantine,
 * manual scan, advanced features and protection status panels. Each time the screen opens, it asks
 * the mediator whether any advanced tools are available and then opens all six panels
 * concurrently. While the screen is active, it listens for FileDropped events and opens the custom
 * scan screen with the dropped paths. The subscription is created on activation and disposed on
 * deactivation.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using TelleRen.AdvancedFeatures.Queries;
using TelleRen.ProtectionHistory.ViewModels;
using TelleRen.ProtectionStatistics.ViewModels;
using TelleRen.ProtectionStatus.ViewModels;
using TelleRen.Quarantine.ViewModels;
using TelleRen.Scan.ViewModels;
using TelleRen.Scan.Messages;
using TelleRen.Scan.Models;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Messaging.Reactive;
using Calvelix.Utilities.Reactive;
using Calvelix.Common.Routing.Services;

namespace TelleRen.Home.ViewModels;

public class AntivirusHomeViewModel : AppScreen
{
    private readonly IAppNavigator _appNavigator;
    private readonly IMediator _mediator;
    /// <summary>
    /// Null until the first activation, hence the null-conditional dispose; each activation
    /// replaces it with a new subscription.
    /// </summary>
    private IDisposable _fileDroppedObservable;

    public AntivirusHomeViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        IMediator mediator,
        StatisticsViewModel statisticsViewModel,
        ProtectionHistoryPreviewViewModel protectionHistoryViewModel,
        QuarantineButtonViewModel quarantineButtonViewModel,
        ManualScanButtonViewModel manualScanButtonViewModel,
        TelleRen.AdvancedFeatures.ViewModels.AdvancedFeaturesButtonViewModel advancedFeaturesButtonViewModel,
        ProtectionStatusViewModel protectionStatusViewModel
    )
        : base(eventAggregator, analyticsController)
    {
        StatisticsPanel = statisticsViewModel;
        ProtectionHistoryPanel = protectionHistoryViewModel;
        QuarantineButton = quarantineButtonViewModel;
        ManualScanButton = manualScanButtonViewModel;
        AdvancedFeaturesButton = advancedFeaturesButtonViewModel;
        ProtectionStatusPanel = protectionStatusViewModel;
        _appNavigator = appNavigator;
        _mediator = mediator;
    }

    /// <summary>
    /// Refreshed from AnyAdvancedToolsAvailableQuery on every ScreenOpened.
    /// </summary>
    public bool AnyAdvancedToolsAvailable { get; private set; }
    public StatisticsViewModel StatisticsPanel { get; }
    public ProtectionHistoryPreviewViewModel ProtectionHistoryPanel { get; }
    public QuarantineButtonViewModel QuarantineButton { get; }
    public ManualScanButtonViewModel ManualScanButton { get; }
    public TelleRen.AdvancedFeatures.ViewModels.AdvancedFeaturesButtonViewModel AdvancedFeaturesButton { get; }
    public ProtectionStatusViewModel ProtectionStatusPanel { get; }

    internal override Task ActivateAsync()
    {
        _fileDroppedObservable = ObserveFileDropped();
        return Task.CompletedTask;
    }

    internal override Task DeactivateAsync(bool isClose)
    {
        // The subscription is disposed whether or not isClose is set, so dropped files are ignored
        // once the screen is deactivated.
        _fileDroppedObservable?.Dispose();
        return Task.CompletedTask;
    }

    internal override async Task ScreenOpened()
    {
        // The query is awaited before the panels start, so the flag is set before any panel opens.
        var anyCardAvailable = await _mediator.Send(new AnyAdvancedToolsAvailableQuery());
        AnyAdvancedToolsAvailable = anyCardAvailable;

        // The panels open in parallel; if any of them fails, the returned task faults after all
        // have finished.
        await Task.WhenAll(
            AdvancedFeaturesButton.ScreenOpened(),
            StatisticsPanel.ScreenOpened(),
            ProtectionHistoryPanel.ScreenOpened(),
            QuarantineButton.ScreenOpened(),
            ManualScanButton.ScreenOpened(),
            ProtectionStatusPanel.ScreenOpened()
        );
    }

    private IDisposable ObserveFileDropped()
    {
        return EventAggregator
            .Observe<FileDropped>()
            .SubscribeSafeAsync(StartCustomScan);
    }

    private async Task StartCustomScan(FileDropped arg)
    {
        await ShowCustomScan(arg.Paths);
    }

    private async Task ShowCustomScan(string[] paths)
    {
        // The dropped paths are passed unchanged as CustomScanModel.Paths to the custom scan
        // screen.
        await _appNavigator.OpenScreen<CustomScanViewModel>(new CustomScanModel { Paths = paths });
    }
}
