/*
 * Drives the short protection-history preview. It reads items and the total count from
 * IProtectionHistoryStore, shows a "view more" button when the total exceeds the configured
 * preview capacity, and opens the full history screen from that button. On each activation it
 * switches the store to Preview mode. On each ProtectionHistoryChanged message it raises change
 * notifications for its derived flags.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using TelleRen.ProtectionHistory.Messages;
using TelleRen.ProtectionHistory.Models;
using TelleRen.ProtectionHistory.Options;
using TelleRen.ProtectionHistory.Services;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace TelleRen.ProtectionHistory.ViewModels;

public class ProtectionHistoryPreviewViewModel : AppScreen, IHandle<ProtectionHistoryChanged>
{
    private readonly IProtectionHistoryStore _protectionHistoryStore;
    private readonly IAppNavigator _appNavigator;
    private readonly ProtectionHistoryOptions _options;

    public ProtectionHistoryPreviewViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IProtectionHistoryStore protectionHistoryStore,
        IAppNavigator appNavigator,
        ProtectionHistoryOptions options)
        : base(eventAggregator, analyticsController)
    {
        _protectionHistoryStore = protectionHistoryStore;
        _appNavigator = appNavigator;
        _options = options;
        ViewMoreCommand = new AsyncRelayCommand(ViewMore);
    }

    public AsyncRelayCommand ViewMoreCommand { get; }

    /// <summary>
    /// Strictly greater than: with PreviewItemCapacity 3, a total of 5 shows the button, while a
    /// total of 3 hides it.
    /// </summary>
    public bool IsViewMoreButtonVisible => _protectionHistoryStore.TotalProtectionHistoryItemsCount > _options.PreviewItemCapacity;

    public IEnumerable<IProtectionHistoryItemViewModel>? ProtectionHistoryItems => _protectionHistoryStore.ProtectionHistoryItems;

    /// <summary>
    /// Recomputed from the store's items on every read; HandleAsync raises its change notification.
    /// </summary>
    public bool IsProtectionHistoryEmpty => !ProtectionHistoryItems.Any();

    /// <summary>
    /// Raises change notifications for the two derived flags, then returns a completed task. It
    /// does no asynchronous work.
    /// </summary>
    public Task HandleAsync(ProtectionHistoryChanged message, CancellationToken cancellationToken)
    {
        NotifyOfPropertyChange(nameof(IsViewMoreButtonVisible));
        NotifyOfPropertyChange(nameof(IsProtectionHistoryEmpty));
        return Task.CompletedTask;
    }

    public async Task ViewMore()
    {
        // Opens ProtectionHistoryViewModel without a router type or argument. That screen's
        // activation then switches the store to Unlimited mode.
        await _appNavigator.OpenScreen<ProtectionHistoryViewModel>();
    }

    /// <summary>
    /// Each activation sets Preview mode again. The full history screen sets Unlimited on its own
    /// activation, so the mode depends on which of the two screens was activated last.
    /// </summary>
    internal override async Task ActivateAsync()
    {
        await _protectionHistoryStore.SetMode(ProtectionHistoryMode.Preview);
    }
}
