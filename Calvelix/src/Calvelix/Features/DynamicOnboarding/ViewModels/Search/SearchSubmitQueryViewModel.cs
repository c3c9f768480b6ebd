/*
 * Drives the search onboarding step where the user types a query. ActivateAsync rebuilds the
 * progress steps from the onboarding screen service. The primary command runs
 * ShowSearchScreenWithQueryCommand, which either shows a timed tooltip for an empty query or hands
 * the query to the search onboarding service and then publishes LastScreen. The secondary and exit
 * commands log an analytics label and publish a skip or exit-dialog message on the UI thread. Each
 * path reports to analytics under the search_intro_screen action before acting.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Controls.DesignSystem.TopNavigation.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Concurrency;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Options;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Search;
using Calvelix.Features.Search.Options;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Search;

public class SearchSubmitQueryViewModel : ValidationScreen
{
    private readonly IEventAggregator _eventAggregator;
    private readonly ISearchOnboardingService _searchOnboardingService;
    private readonly IOnboardingScreenService _onboardingScreenService;
    private readonly SearchOnboardingOptions _searchOnboardingOptions;
    private readonly SearchOptions _searchOptions;
    private readonly ITimerObsolete _notificationTimer;
    private bool _isTooltipVisible;
    private Dock[] _pointDirections = new[] { Dock.Top };
    private ObservableCollection<StepWithTitle> _progress = new();
    private string _query = string.Empty;

    public SearchSubmitQueryViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ISearchOnboardingService searchOnboardingService,
        IOnboardingScreenService onboardingScreenService,
        ITimerObsolete notificationTimer,
        SearchOnboardingOptions searchOnboardingOptions,
        SearchOptions searchOptions)
        : base(eventAggregator, analyticsController)
    {
        _eventAggregator = eventAggregator;
        _searchOnboardingService = searchOnboardingService;
        _onboardingScreenService = onboardingScreenService;
        _notificationTimer = notificationTimer;
        _searchOnboardingOptions = searchOnboardingOptions;
        _searchOptions = searchOptions;
        // The predicate turns false while an execution is running. The null-conditional covers a
        // query of the predicate before the property has been assigned.
        ShowSearchScreenWithQueryCommand = new AsyncRelayCommand(ShowSearchScreenWithQuery,
            () => ShowSearchScreenWithQueryCommand?.IsRunning == false);
    }

    public AsyncRelayCommand ShowSearchScreenWithQueryCommand { get; }
    public ObservableCollection<StepWithTitle> Progress
    {
        get => _progress;
        set => Set(ref _progress, value);
    }

    public string Query
    {
        get => _query;
        // Every assignment is passed through Truncate with the configured MaxSearchQueryLength
        // before Set stores it and raises change notification.
        set => Set(ref _query, value.Truncate(_searchOptions.MaxSearchQueryLength));
    }
    public int MaxSearchQueryLength => _searchOptions.MaxSearchQueryLength;
    public Dock[] PointDirections
    {
        get => _pointDirections;
        set => Set(ref _pointDirections, value);
    }

    public bool IsTooltipVisible
    {
        get => _isTooltipVisible;
        set => Set(ref _isTooltipVisible, value);
    }

    public async Task PrimaryCommand()
    {
        await ShowSearchScreenWithQueryCommand.ExecuteAsync(this);
    }

    public async Task SecondaryCommand()
    {
        SendSearchIntroScreenEvent("skip_search");
        await _eventAggregator.PublishOnUIThreadAsync(new SkipProductOnboarding());
    }

    public async Task ExitCommand()
    {
        SendSearchIntroScreenEvent("exit_setup");
        await _eventAggregator.PublishOnUIThreadAsync(new ShowExitOnboardingDialog());
    }

    internal override Task ActivateAsync()
    {
        // Rebuilt on each activation so the progress steps mirror the service's current
        // per-product started, finished and enabled flags.
        Progress = _onboardingScreenService.OnboardingProductProgresses.Select(progress =>
            new StepWithTitle(progress.Name, progress.IsStarted, progress.IsFinished, progress.IsEnabled)).ToObservableCollection();

        return Task.CompletedTask;
    }

    private async Task ShowSearchScreenWithQuery()
    {
        // Only null or empty counts as empty; a whitespace-only query goes on to the search.
        if (string.IsNullOrEmpty(Query))
        {
            SendSearchIntroScreenEvent("search_empty_query");
            IsTooltipVisible = true;
            // The tooltip stays visible until the timer calls HideTooltip after
            // TooltipShowInterval. Returning here keeps the user on this screen.
            _notificationTimer.Start(_searchOnboardingOptions.TooltipShowInterval, HideTooltip);
            return;
        }

        SendSearchIntroScreenEvent("search_query_entered");
        await _searchOnboardingService.OpenSearchQuery(Query);
        // Cleared only after the search was opened with the current text, so the box is empty if
        // this screen is shown again.
        Query = string.Empty;
        // Moving to the last screen happens only after the search has been opened and the query
        // cleared.
        await _eventAggregator.PublishOnUIThreadAsync(new LastScreen
        {
            CompletePreviousScreens = true
        });
    }

    private Task HideTooltip()
    {
        IsTooltipVisible = false;
        return Task.CompletedTask;
    }

    private void SendSearchIntroScreenEvent(string result)
    {
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "search_intro_screen",
            Label = result
        }).Forget();
    }
}
