/*
 * Drives the full protection-history screen. It shows a statistics panel and a header, lists the
 * items held by IProtectionHistoryStore, and loads further pages through LoadMoreItemsCommand.
 * Activation switches the store to Unlimited mode. Each ProtectionHistoryChanged message refreshes
 * the bound item list and the activity-label flag. The screen keeps no item state of its own;
 * every read goes to the store.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using TelleRen.ProtectionHistory.Messages;
using TelleRen.ProtectionHistory.Models;
using TelleRen.ProtectionHistory.Services;
using TelleRen.ProtectionStatistics.ViewModels;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;

namespace TelleRen.ProtectionHistory.ViewModels;

public class ProtectionHistoryViewModel : AppScreen, IWithHeader, IHandle<ProtectionHistoryChanged>
{
    private readonly IProtectionHistoryStore _protectionHistoryStore;

    public ProtectionHistoryViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IProtectionHistoryStore protectionHistoryStore,
        StatisticsViewModel statisticsViewModel)
        : base(eventAggregator, analyticsController)
    {
        StatisticsPanel = statisticsViewModel;
        _protectionHistoryStore = protectionHistoryStore;
        LoadMoreItemsCommand = new AsyncRelayCommand(LoadMoreItems);
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_ProtectionHistory_Title")
        };
    }

    public StatisticsViewModel StatisticsPanel { get; }

    public AsyncRelayCommand LoadMoreItemsCommand { get; }

    /// <summary>
    /// The activity label is visible once the store reports that all items are loaded.
    /// </summary>
    public bool IsActivityLabelVisible => _protectionHistoryStore.AreAllItemsLoaded;
        
    public IEnumerable<IProtectionHistoryItemViewModel>? ProtectionHistoryItems => _protectionHistoryStore.ProtectionHistoryItems;

    /// <summary>
    /// Raises notifications for both store-backed properties so that bindings read the store again
    /// after it changes. The method completes synchronously.
    /// </summary>
    public Task HandleAsync(ProtectionHistoryChanged message, CancellationToken cancellationToken)
    {
        NotifyOfPropertyChange(nameof(ProtectionHistoryItems));
        NotifyOfPropertyChange(nameof(IsActivityLabelVisible));
        return Task.CompletedTask;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// Loading is delegated to the store; the list refreshes through the ProtectionHistoryChanged
    /// message, not through a return value.
    /// </summary>
    public async Task LoadMoreItems()
    {
        await _protectionHistoryStore.LoadMoreItems();
    }

    /// <summary>
    /// Activation switches the store to Unlimited mode, replacing the Preview mode that the preview
    /// screen sets.
    /// </summary>
    internal override async Task ActivateAsync()
    {
        await _protectionHistoryStore.SetMode(ProtectionHistoryMode.Unlimited);
    }
}
