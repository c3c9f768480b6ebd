/*
 * Holds the fastest and nearest optimal locations for display, each wrapped in an
 * OptimalLocationModel. Both start as unresolved placeholders built from the optimal type alone.
 * They are replaced with the manager's prefetched or unresolved results on initialization and
 * whenever OptimalLocationsChanged arrives. Language changes and activation fetch nothing; they
 * only re-raise change notifications on the existing models so bound text is re-read.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Events;
using Calvelix.Locations.Events;
using Calvelix.Locations.Models;

namespace Calvelix.Locations.ViewModels;

public class OptimalLocationsViewModel : AppScreen, IHandle<LanguageChanged>, IHandle<OptimalLocationsChanged>
{
    private readonly IOptimalLocationManager _optimalManager;
    /// <summary>
    /// The placeholders keep both properties non-null before InitializeAsync runs, so
    /// NotifyLocationsChanged never dereferences null.
    /// </summary>
    private OptimalLocationModel _fastestLocation = Map(new OptimalLocation(OptimalLocationType.Fastest));
    private OptimalLocationModel _nearestLocation = Map(new OptimalLocation(OptimalLocationType.Nearest));

    public OptimalLocationsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOptimalLocationManager optimalManager) : base(eventAggregator, analyticsController)
    {
        _optimalManager = optimalManager;
    }

    public OptimalLocationModel FastestLocation
    {
        get => _fastestLocation;
        private set => Set(ref _fastestLocation, value);
    }

    public OptimalLocationModel NearestLocation
    {
        get => _nearestLocation;
        private set => Set(ref _nearestLocation, value);
    }

    public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
    {
        NotifyLocationsChanged();
        return Task.CompletedTask;
    }

    public async Task HandleAsync(OptimalLocationsChanged message, CancellationToken cancellationToken)
    {
        await TryGetPrefetchedLocations();
    }

    internal override Task ActivateAsync()
    {
        NotifyLocationsChanged();
        return base.ActivateAsync();
    }

    internal override async Task InitializeAsync()
    {
        await TryGetPrefetchedLocations();

        await base.InitializeAsync();
    }

    private async Task TryGetPrefetchedLocations()
    {
        // The fetches run one after the other, fastest first. Each assignment replaces the model
        // with a new instance, so views see a property change even when the location is the same.
        FastestLocation = Map(await _optimalManager.GetPrefetchedOrUnresolvedOptimal(OptimalLocationType.Fastest));
        NearestLocation = Map(await _optimalManager.GetPrefetchedOrUnresolvedOptimal(OptimalLocationType.Nearest));
    }

    private void NotifyLocationsChanged()
    {
        FastestLocation.Refresh();
        NearestLocation.Refresh();
    }

    private static OptimalLocationModel Map(Location location)
    {
        return new OptimalLocationModel(location);
    }
}
