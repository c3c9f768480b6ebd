/*
 * Search screen that holds the user's query and hands it to the browser. ShowSearchScreenWithQuery
 * publishes a ShowBrowserMessage with the query, clears the text, reports analytics and records in
 * onboarding storage that search was used. IsSearching is set before publishing and goes false
 * again only when a BrowserMessageShowed arrives or the screen is activated again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Messages;
using Calvelix.Utilities;
using Calvelix.Domain.Analytics;
using Calvelix.Features.Search.Options;
using Calvelix.Infrastructure.Onboarding;

namespace Calvelix.Features.Search.ViewModels;

public class CalvelixSearchViewModel : AppScreen, IHandle<BrowserMessageShowed>
{
    private readonly IOnboardingRepository _onboardingStorage;
    private readonly SearchOptions _searchOptions;
    private bool _isSearching;
    private string _query = string.Empty;

    public CalvelixSearchViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IOnboardingRepository onboardingStorage, SearchOptions searchOptions) :
        base(eventAggregator, analyticsController)
    {
        _onboardingStorage = onboardingStorage;
        _searchOptions = searchOptions;
    }

    public string? Query
    {
        get => _query;
        // The incoming text is truncated to the configured maximum before it is stored, so the
        // query never exceeds MaxSearchQueryLength.
        set => Set(ref _query, value.Truncate(_searchOptions.MaxSearchQueryLength));
    }

    /// <summary>
    /// Exposes the same limit from options so the view can bind to it.
    /// </summary>
    public int MaxSearchQueryLength => _searchOptions.MaxSearchQueryLength;

    public bool IsSearching
    {
        get => _isSearching;
        set => Set(ref _isSearching, value);
    }

    /// <summary>
    /// True for null, for empty text and for text made only of whitespace.
    /// </summary>
    public bool IsQueryEmpty => string.IsNullOrEmpty(Query) || string.IsNullOrWhiteSpace(Query);

    public Task HandleAsync(BrowserMessageShowed message, CancellationToken cancellationToken)
    {
        // Clears the busy flag set in ShowSearchScreenWithQuery once the browser reports that the
        // message was shown.
        IsSearching = false;
        return Task.CompletedTask;
    }

    public async Task ShowSearchScreenWithQuery()
    {
        IsSearching = true;
        // The query is published before it is cleared, so the message carries the typed text and
        // the box is emptied afterwards.
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.Search, query: Query));
        Query = string.Empty;
        AnalyticsController.TriggerButtonClickEvent("CalvelixOne", "Search").Forget();
        // Awaited last, so the search is marked as used only after the message was published.
        await _onboardingStorage.SetIsSearchUsed(true);
    }

    /// <inheritdoc />
    internal override Task ActivateAsync()
    {
        IsSearching = false;
        return Task.CompletedTask;
    }
}
