/*
 * Keeps one bindable collection of VPN locations in step with event-bus messages and measures
 * their latency. Each "locations changed" message replaces only the entries of its own type. The
 * replacements inherit latency and favorite flag from old entries with the same connection name,
 * get country names translated for the current culture, and are appended sorted. That message also
 * cancels any running latency measurement. Favorite toggles and multi-hop deletions are written
 * through the settings storage and the multi-hop repository. Latency runs are serialized by an
 * async lock and swap each measured entry for a copy carrying the new latency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Application.Converters;
using Calvelix.Application.Resources.Geo;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.KillSwitch.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Locations.Messages;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings;

using Calvelix.Utilities;
using Calvelix.Utilities.Functional;
using Calvelix.Infrastructure.Locations;

namespace Calvelix.Locations;

public class LocationsList :
    IHandle<GeneralLocationsChanged>,
    IHandle<DoubleLocationsChanged>,
    IHandle<StaticLocationsChanged>,
    IHandle<ObfuscatedLocationsChanged>,
    IHandle<DedicatedIpLocationsChanged>,
    IHandle<LocationToFavoriteMessage>,
    IHandle<DeleteMultiHopLocationMessage>,
    IHandle<VpnStateChanged>,
    IHandle<InternetKilledChanged>,
    IHandle<LanguageChanged>,
    IDisposable
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    private readonly IAnalyticsController _analyticsController;
    private readonly ILocationMetrics _metrics;
    private readonly IMultiHopLocationRepository _multiHopRepository;
    /// <summary>
    /// Lets only one MeasureLatency run proceed at a time; a second caller waits until the first
    /// run finishes.
    /// </summary>
    private readonly AsyncLock _asyncLock = new AsyncLock();
    private readonly SettingsStorage _settings;
    /// <summary>
    /// Replaced at the start of every measurement run; handlers cancel whichever source is current
    /// at that moment.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

    /// <summary>
    /// Holds every location type together; each change handler picks out its own slice by Type.
    /// </summary>
    public BindableCollection<Location> Items { get; } = new BindableCollection<Location>();

    public LocationsList(IAnalyticsController analyticsController,
        ILocationMetrics metrics, SettingsStorage settings, IMultiHopLocationRepository multiHopRepository)
    {
        _analyticsController = analyticsController;
        _metrics = metrics;
        _settings = settings;
        _multiHopRepository = multiHopRepository;
    }

    public void Dispose()
    {
        // Disposes only the source currently held; earlier sources replaced by MeasureLatency are
        // not touched here.
        _cancellationTokenSource?.Dispose
        ();
    }

    #region Handlers for Location lists event handlers

    public Task HandleAsync(DedicatedIpLocationsChanged message, CancellationToken cancellationToken)
    {
        // Cancelling after the swap stops a run that may still be measuring entries that have just
        // been removed from Items.
        UpdateList(Items.Where(a => a.Type == LocationType.DedicatedIp).ToList(), message.Locations.ToList());
        _cancellationTokenSource.Cancel();

        return Task.CompletedTask;
    }

    public async Task HandleAsync(DeleteMultiHopLocationMessage message, CancellationToken cancellationToken)
    {
        var location = message.Location;

        // Locations not found in Items by IndexOf are ignored, so a repeated delete message does
        // nothing.
        if (Items.IndexOf(location) < 0)
        {
            return;
        }

        // The entry leaves the list before the repository, favorites and preferred location are
        // cleaned up in that order.
        Items.Remove(location);
        await _multiHopRepository.Delete(location.Id);

        if (location.IsFavorite)
        {
            await _settings.DeleteFavoriteLocation(location.Id, true);
        }

        // If the deleted location was the preferred one, the preference falls back to the Fastest
        // optimal location.
        await AdjustPreferredLocationIfDeleted(message.Location.Id);

        await _settings.InvokeRecentLocationsChangedEvent();
    }

    public Task HandleAsync(DoubleLocationsChanged message, CancellationToken cancellationToken)
    {
        UpdateList(Items.Where(a => a.Type == LocationType.MultiHop).ToList(), message.Locations.ToList());
        _cancellationTokenSource.Cancel();

        return Task.CompletedTask;
    }

    public Task HandleAsync(GeneralLocationsChanged message, CancellationToken cancellationToken)
    {
        // Optimal entries are excluded from the removed slice, so they survive every general list
        // update.
        UpdateList(Items.Where(a => a.Type == LocationType.Generic && !a.IsOptimal).ToList(),
            message.Locations.ToList());
        _cancellationTokenSource.Cancel();

        return Task.CompletedTask;
    }

    public Task HandleAsync(InternetKilledChanged message, CancellationToken cancellationToken)
    {
        // Only a kill cancels measurement; restoring the internet leaves the current run alone.
        if (message.IsKilled)
        {
            _cancellationTokenSource.Cancel();
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
    {
        TranslateLocationsUsingCulture(message.Culture);

        return Task.CompletedTask;
    }

    public async Task HandleAsync(
        LocationToFavoriteMessage message, CancellationToken
            cancellationToken)
    {
        var location = message.Location;

        if (location == null)
        {
            return;
        }

        // A multi-hop combination that is not yet stored is saved and appended to Items before its
        // favorite state is toggled.
        if (await ShouldStoreLocation(location))
        {
            await StoreLocation(location);
        }

        // SwitchFavoriteLocation below still reads the original location's IsFavorite. True
        // removes the favorite and false saves it, so the stored state flips.
        SwitchLocationInList(Items, location, location.ToFavorite());

        // General locations pass their cities, so removing a favorite country removes its cities'
        // ids instead of the country id.
        if (location is GeneralLocation generalLocation)
        {
            await SwitchFavoriteLocation(generalLocation.IsFavorite, generalLocation.Id, generalLocation.ConnectionName,
                generalLocation.IsCity, generalLocation.Cities);
            return;
        }

        // Non-general locations are stored as non-city when static and as city otherwise.
        var isCity = !location.IsStatic;
        await SwitchFavoriteLocation(location.IsFavorite, location.Id, location.ConnectionName, isCity);
    }

    public Task HandleAsync(ObfuscatedLocationsChanged message, CancellationToken cancellationToken)
    {
        UpdateList(Items.Where(a => a.Type == LocationType.Obfuscated).ToList(), message.Locations.ToList());
        _cancellationTokenSource.Cancel();

        return Task.CompletedTask;
    }

    public Task HandleAsync(StaticLocationsChanged message, CancellationToken cancellationToken)
    {
        UpdateList(Items.Where(a => a.Type == LocationType.Static).ToList(), message.Locations.ToList());
        _cancellationTokenSource.Cancel();

        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Any state other than disconnected or disconnecting, such as connecting, stops the
        // running measurement.
        if (message.State.IsNotDisconnectedOrDisconnecting())
        {
            _cancellationTokenSource.Cancel();
        }

        return Task.CompletedTask;
    }

    #endregion

    public async Task MeasureLatencyOfCertainType(LocationType type)
    {
        // Only measurable entries of the requested type are measured; the list is copied so Items
        // can change during the run.
        var locationList = Items.Where(a => a.IsMeasurable && a.Type == type).ToList();
        await MeasureLatency(locationList);
    }

    public async Task MeasureLatencyOfCustomList(List<Location> list)
    {
        await MeasureLatency(list);
    }

    private void UpdateForLatency(Location location, long latency)
    {
        // The favorite flag comes from the entry currently in Items with the same Id, defaulting
        // to false, so a toggle made after the run captured its list is kept.
        var isFavorite = Items.FirstOrDefault(q => q.Id == location.Id)?.IsFavorite ?? false;
        if (location is GeneralLocation generalLocation)
        {
            // The GeneralLocation copy constructor keeps the subtype and its city data in the
            // replacement.
            var generalUpdated = new GeneralLocation(generalLocation, latency, isFavorite);
            SwitchLocationInList(Items, location, generalUpdated);
        }
        else
        {
            var updated = new Location(location, latency, isFavorite);
            SwitchLocationInList(Items, location, updated);
        }
    }

    private async Task SwitchFavoriteLocation(bool isFavorite, Guid id, string connectionName, bool isCity = true,
        IReadOnlyCollection<Location> cities = null)
    {
        if (isFavorite)
        {
            // With a non-empty city collection, all city ids are deleted in one call; the id and
            // isCity arguments are then unused.
            if (cities != null && cities.Any())
            {
                await _settings.DeleteFavoriteLocation(cities.Select(a => a.Id).ToList());
            }
            else
            {
                await _settings.DeleteFavoriteLocation(id, isCity);
            }

            // The analytics call is not awaited, so its completion does not delay the toggle.
            _analyticsController.TriggerEvent("Favorites", "Remove", connectionName).Forget();
        }
        else
        {
            await _settings.SaveFavoriteLocation(id, isCity);
            _analyticsController.TriggerEvent("Favorites", "Add", connectionName).Forget();
        }
    }

    private void UpdateList(IReadOnlyCollection<Location> oldLocations, IList<Location> newLocations)
    {
        if (oldLocations != null)
        {
            // Example: an old entry "x" with latency 45 and a new entry "x" with latency 0 leaves
            // the new list holding a copy of the new entry with latency 45 and the old favorite
            // flag.
            UpdateNewLocationsWithOldLatencies(oldLocations, newLocations);
            Items.RemoveRange(oldLocations);
        }

        TranslateCountryUsingCulture(newLocations, Geo.Culture);
        // Only the new slice is sorted; it is appended at the end, so Items as a whole is ordered
        // only by slice arrival.
        Items.AddRange(newLocations.OrderBy(q => q.TranslatedCountry));
        Items.NotifyOfPropertyChange(nameof(Items));
    }

    private static void TranslateCountryUsingCulture(IEnumerable<Location> locations, System.Globalization.CultureInfo culture)
    {
        foreach (var loc in locations)
        {
            // TranslatedCountry is set on the instances themselves, not on copies.
            loc.TranslatedCountry = LocationCountryTranslator.GetTranslatedLocationString(loc, culture);
        }
    }

    private async Task StoreLocation(Location location)
    {
        await _multiHopRepository.Save(location);
        Items.Add(location);
    }

    private async Task<bool> ShouldStoreLocation(Location location)
    {
        // Only locations with a transit location, which are not already favorite and not already
        // in the repository, need storing.
        if (location.TransitLocation.HasValue)
        {
            var transitLocation = location.TransitLocation.Value;

            if (location.IsFavorite || await _multiHopRepository.Exists(transitLocation.OptimalType, transitLocation.Id,
                    location.ExitLocationId))
            {
                return false;
            }

            return true;
        }

        return false;
    }

    private async Task AdjustPreferredLocationIfDeleted(Guid locationId)
    {
        var preferred = await _settings.GetPreferredLocation();
        if (preferred.HasValue && preferred.Value.Id == locationId)
        {
            // Both the preferred location and the optimal type are set to Fastest so the two
            // settings agree.
            var fastest = new OptimalLocation(OptimalLocationType.Fastest);
            await _settings.SavePreferredLocation(fastest);
            await _settings.SaveOptimalLocationType(OptimalLocationType.Fastest);
        }
    }

    private static void UpdateNewLocationsWithOldLatencies(IEnumerable<Location> oldLocations, IList<Location> newLocations)
    {
        // Entries with latency 0 or below contribute nothing; favorite flags are carried over only
        // together with a positive latency.
        foreach (var old in oldLocations.Where(r => r.Latency > 0))
        {
            // Matching is by connection name, and only the first new entry with that name is
            // replaced.
            var found = newLocations.FirstOrDefault(u => u.ConnectionName == old.ConnectionName);
            if (found != null)
            {
                if (found is GeneralLocation generalLocation)
                {
                    SwitchLocationInList(newLocations, generalLocation,
                        new GeneralLocation(generalLocation, old.Latency, old.IsFavorite));
                }
                else
                {
                    SwitchLocationInList(newLocations, found,
                        new Location(found, old.Latency, old.IsFavorite));
                }
            }
        }
    }

    private static void SwitchLocationInList(IList<Location> list, Location oldLocation, Location newLocation)
    {
        var indexOf = list.IndexOf(oldLocation);
        // Cities and entries not directly in the list are updated inside their country entry and
        // at the list position of the first entry with the same Name.
        if (indexOf < 0 || oldLocation is GeneralLocation { IsCity: true })
        {
            UpdateCountryLocation(list, oldLocation, newLocation);
            UpdateCity(list, oldLocation, newLocation);

            return;
        }

        // Top-level entries are simply replaced at their existing index.
        list[indexOf] = newLocation;
    }

    private static void UpdateCity(IList<Location> list, Location location, Location newLocation)
    {
        // The index is taken before the old instance is removed, so when that instance is the
        // first with this Name the new one lands in the same slot.
        var cityToReplace = list.FirstOrDefault(q => q.Name == location.Name);
        var i = list.IndexOf(cityToReplace);

        list.Remove(location);
        list.Insert(i, newLocation);
    }

    private static void UpdateCountryLocation(IList<Location> list, Location location, Location newLocation)
    {
        // The owning country is the first non-city GeneralLocation with the same Country and the
        // same IsStatic value.
        var refToCountryLocation = list
            .Where(q => q.Country == location.Country && q.IsStatic == location.IsStatic)
            .OfType<GeneralLocation>()
            .FirstOrDefault(t => !t.IsCity);

        if (refToCountryLocation == null)
        {
            return;
        }

        refToCountryLocation.UpdateCityLocation(location, newLocation);
        var index = list.IndexOf(refToCountryLocation);
        // Reassigning the same reference through the indexer raises a replace notification when
        // the list is a bindable collection, so views pick up the changed city.
        list[index] = refToCountryLocation;
    }

    private void TranslateLocationsUsingCulture(System.Globalization.CultureInfo culture)
    {
        // The snapshot is translated, then Items is cleared and refilled in one pass. After a
        // language change the whole collection is sorted by translated country, not per slice.
        var toCopy = Items.ToList();
        TranslateCountryUsingCulture(toCopy, culture);
        Items.Clear();
        toCopy.OrderBy(r => r.TranslatedCountry)
            .ForEach(Items.Add);
        Items.NotifyOfPropertyChange(nameof(Items));
    }

    private async Task MeasureLatency(List<Location> locationList)
    {
        using (await _asyncLock.LockAsync())
        {
            Logger.Info("Starting latency measurements");
            // A fresh source per run means a cancel issued before this point does not reach the
            // run.
            _cancellationTokenSource = new CancellationTokenSource();
            foreach (var item in locationList)
            {
                try
                {
                    if (item is GeneralLocation g)
                    {
                        // City entries are skipped; they are measured through their country below.
                        if (g.IsCity)
                        {
                            continue;
                        }

                        // A country with cities measures each city and never the country itself.
                        if (g.Cities != null && g.Cities.Any())
                        {
                            var cities = new List<Location>();
                            cities.AddRange(g.Cities);
                            foreach (var generalLocation in cities)
                            {
                                var latency =
                                    await _metrics.GetLatencyAsync(generalLocation.ConnectionName,
                                        _cancellationTokenSource.Token);
                                UpdateForLatency(generalLocation, latency);
                            }

                            continue;
                        }
                    }

                    // A cancellation is caught per item, so the loop goes on and calls the metrics
                    // for every remaining item with the same cancelled token.
                    var result =
                        await _metrics.GetLatencyAsync(item.ConnectionName, _cancellationTokenSource.Token);
                    UpdateForLatency(item, result);
                }
                catch (OperationCanceledException canceled)
                {
                    Logger.Error(canceled, "Latency measurement cancelled.");
                }
            }
        }
    }
}
