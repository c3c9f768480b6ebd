/*
 * Declares location management: a parameterless initialization event, six change events for the
 * location groups, Fire methods for five of them, and two list getters. RecentLocationsChanged has
 * no Fire method.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Domain.Locations
{
    public interface ILocationsManager
    {
        /// <summary>
        /// LocationsInitialized is a plain Action with no arguments, unlike the EventHandler events
        /// below, which carry LocationsChangedEventArgs.
        /// </summary>
        event Action LocationsInitialized;
        event EventHandler<LocationsChangedEventArgs> GeneralLocationsChanged;
        event EventHandler<LocationsChangedEventArgs> DoubleLocationsChanged;
        event EventHandler<LocationsChangedEventArgs> RecentLocationsChanged;
        event EventHandler<LocationsChangedEventArgs> StaticLocationsChanged;
        event EventHandler<LocationsChangedEventArgs> ObfuscatedLocationsChanged;
        event EventHandler<LocationsChangedEventArgs> DedicatedIpLocationsChanged;

        Task FireGeneralLocationsChangedEvent();

        Task FireDoubleLocationsChangedEvent();

        Task FireStaticLocationsChangedEvent();

        Task FireObfuscatedLocationsChangedEvent();

        Task FireDedicatedIpdLocationsChangedEvent();

        Task<List<Location>> GetOptimalLocations();

        Task<List<Location>> GetInitialLocationsFromFiles();
    }
}
