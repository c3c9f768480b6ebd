using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Caliburn.Micro;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Locations;


namespace Calvelix.Application.EventSubscriptions;

public class LocationsEvents : EventBase
{
	private readonly IRestrictedModeState _restrictedModeState;

	private readonly IEventAggregator _eventAggregator;

	private readonly ILocationsManager _locationsManager;

	private readonly SettingsStorage _settingsStorage;

	public LocationsEvents(IComponentContext context, IEventAggregator eventAggregator, ILocationsManager locationsManager, IRestrictedModeState restrictedModeState, SettingsStorage settingsStorage)
		: base(context)
	{
		_eventAggregator = eventAggregator;
		_locationsManager = locationsManager;
		_restrictedModeState = restrictedModeState;
		_settingsStorage = settingsStorage;
	}

	public override void SubscribeToEvents()
	{
		_locationsManager.LocationsInitialized += delegate
		{
			_eventAggregator.PublishOnUIThreadAsync(new LocationsInitialized());
		};
		_locationsManager.GeneralLocationsChanged += delegate(object _, LocationsChangedEventArgs e)
		{
			_eventAggregator.PublishOnUIThreadAsync(new GeneralLocationsChanged(e.Locations));
		};
		_locationsManager.DoubleLocationsChanged += delegate(object _, LocationsChangedEventArgs e)
		{
			_eventAggregator.PublishOnUIThreadAsync(new DoubleLocationsChanged(e.Locations));
		};
		_locationsManager.StaticLocationsChanged += delegate(object _, LocationsChangedEventArgs e)
		{
			_eventAggregator.PublishOnUIThreadAsync(new StaticLocationsChanged(e.Locations));
		};
		_locationsManager.DedicatedIpLocationsChanged += async delegate(object _, LocationsChangedEventArgs e)
		{
			await _eventAggregator.PublishOnUIThreadAsync(new DedicatedIpLocationsChanged(e.Locations));
		};
		_locationsManager.ObfuscatedLocationsChanged += delegate(object _, LocationsChangedEventArgs e)
		{
			_eventAggregator.PublishOnUIThreadAsync(new ObfuscatedLocationsChanged(_restrictedModeState.AreAllDefaultVpnPortsBlocked ? e.Locations : new List<Location>()));
		};
		_locationsManager.RecentLocationsChanged += delegate(object _, LocationsChangedEventArgs e)
		{
			// Each recent entry is copied into a new object with isRecent set to true. An entry
			// with a TransitLocation becomes a DoubleLocation built from that transit value. Any
			// other entry becomes a plain Location that keeps its tags, type, static flag and
			// dedicated IP id. Select is lazy, so the copies are built when a subscriber
			// enumerates the sequence, and rebuilt on every enumeration.
			IEnumerable<Location> locations = e.Locations.Select((Location l) => l.TransitLocation.HasValue ? new DoubleLocation(l.Id, l.Name, l.ConnectionName, l.ConnectionIps, l.Code, l.Country, l.IsCountryUnique, l.Region, l.Load, l.TransitLocation.Value, l.WireguardPublicKey, l.ExitLocationId, isRecent: true, l.IsFavorite, "") : new Location(l.Id, l.Name, l.ConnectionName, l.ConnectionIps, l.Code, l.Country, l.Region, l.Load, l.IsCountryUnique, l.Tags, l.Type, l.IsStatic, l.WireguardPublicKey, Guid.Empty, isRecent: true, l.IsFavorite, "", 0L, l.DedicatedIpId));
			_eventAggregator.PublishOnUIThreadAsync(new RecentLocationsChanged(locations));
		};
		// Favorites come from settings storage, not from the locations manager, and are published
		// as their metadata list.
		_settingsStorage.FavoriteLocationsChanged += async delegate(object _, List<FavoriteLocationMetadata> favoriteLocationsIds)

		{
			await _eventAggregator.PublishOnUIThreadAsync(new FavoriteLocationsChanged(favoriteLocationsIds));
		};
	}
}
