/*
 * Relays custom location changes from the repository as CustomLocationsChanged messages on the UI
 * thread, once SubscribeToEvents has been called.
 */
using Caliburn.Micro;
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.CustomLocation.Repository;
using Calvelix.Locations.CustomLocation.Events;


namespace Calvelix.Application.EventSubscriptions;

/// <summary>
/// Not derived from EventBase, so it takes no component context and its SubscribeToEvents overrides
/// nothing.
/// </summary>
public class CustomLocationsEvents
{
	private readonly IEventAggregator _eventAggregator;
	private readonly ICustomLocationRepository _repository;

	public CustomLocationsEvents(IEventAggregator eventAggregator, ICustomLocationRepository repository)
	{
		_eventAggregator = eventAggregator;
		_repository = repository;
	}

	public void SubscribeToEvents()
	{
		_repository.LocationsChanged += async delegate(object _, global::System.Collections.Generic.List<CustomLocation> customLocations)
		{
			await _eventAggregator.PublishOnUIThreadAsync(new CustomLocationsChanged(customLocations));
		};
	}
}
