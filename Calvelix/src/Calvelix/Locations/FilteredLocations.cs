/*
 * Keeps an ordered list of location ids that grows as location results arrive over the event
 * aggregator and shrinks from its end on each revert message. Every change raises Updated with a
 * one-item list holding only the id that was added or removed, without saying which it was.
 * Contains lets other code test whether an id is in the list.
 */
using Caliburn.Micro;
using Calvelix.Domain.Locations;
using Calvelix.Locations.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Locations
{
    public class FilteredLocations : IFilteredLocations, IHandle<LocationResultMessage>, IHandle<RevertEntryLocationMessage>
    {
        private readonly List<Guid> _locations = new ();

        public event Action<List<Guid>>? Updated;

        /// <summary>
        /// Seeds the list with the transit and exit ids of the given location, and assumes
        /// TransitLocation is set whenever a location is passed. No handler can be attached to
        /// Updated while the constructor runs, so these two notifications reach no one.
        /// </summary>
        public FilteredLocations(Location? initialLocation = null)
        {
            if (initialLocation == null)
                return;

            AddLocation(initialLocation.TransitLocation!.Value.Id);
            AddLocation(initialLocation.ExitLocationId);
        }

        public Task HandleAsync(LocationResultMessage message, CancellationToken cancellationToken)
        {
            var locationId = message.Location.Id;
            _locations.Add(locationId);

            OnLocationsUpdated(locationId);

            return Task.CompletedTask;
        }

        public Task HandleAsync(RevertEntryLocationMessage message, CancellationToken cancellationToken)
        {
            if (!_locations.Any())
                return Task.CompletedTask;

            // The list is known to be non-empty here, so this is the newest id. An empty Guid at
            // the end is left in place. List.Remove drops the first equal entry, so with
            // duplicates an earlier copy is the one removed.
            var locationId = _locations.LastOrDefault();

            if (locationId != Guid.Empty)
            {
                _locations.Remove(locationId);
                OnLocationsUpdated(locationId);
            }

            return Task.CompletedTask;
        }

        public bool Contains(Guid id)
        {
            return _locations.Contains(id);
        }

        private void OnLocationsUpdated(Guid locationId)
        {
            OnLocationsUpdated(new List<Guid> { locationId });
        }

        private void OnLocationsUpdated(List<Guid> locations)
        {
            Updated?.Invoke(locations);
        }

        private void AddLocation(Guid id)
        {
            _locations.Add(id);
            OnLocationsUpdated(id);
        }
    }
}
