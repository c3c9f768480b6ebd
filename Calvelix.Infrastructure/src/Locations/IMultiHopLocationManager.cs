/*
 * Contract for asynchronously creating a location from an entry and an exit, changing an existing
 * location's exit, and a LocationModified event that carries a Location.
 */
using Calvelix.Domain.Locations;
using System;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Locations
{
    public interface IMultiHopLocationManager
    {
        public event Action<Location> LocationModified;
        Task<Location> CreateLocation(Location entry, Location exit);
        void ChangeExitLocation(Location existingLocation, Location newExit);
    }
}
