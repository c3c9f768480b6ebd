/*
 * Declares the contract for location lists. It has six change events carrying
 * LocationsChangedEventArgs and a parameterless LocationsInitialized event. Fire methods let
 * callers raise several of those change events on demand. Async queries return optimal locations,
 * locations loaded from files, and the fastest location for a GeneralLocation.
 */
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Locations;
using Calvelix.Utilities.Extensions;
using Calvelix.Utilities.Functional;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.CustomLocation;
using Calvelix.Domain.Resiliency.Events;

namespace Calvelix.Domain.Locations
{
    public interface ILocationsManager
    {
        event EventHandler<LocationsChangedEventArgs> DedicatedIpLocationsChanged;
        event EventHandler<LocationsChangedEventArgs> DoubleLocationsChanged;
        event EventHandler<LocationsChangedEventArgs> GeneralLocationsChanged;
        event Action LocationsInitialized;
        event EventHandler<LocationsChangedEventArgs> ObfuscatedLocationsChanged;
        event EventHandler<LocationsChangedEventArgs> RecentLocationsChanged;
        event EventHandler<LocationsChangedEventArgs> StaticLocationsChanged;
        Task FireGeneralLocationsChangedEvent();
        Task FireDoubleLocationsChangedEvent();
        Task FireStaticLocationsChangedEvent();
        Task FireObfuscatedLocationsChangedEvent();
        Task FireDedicatedIpdLocationsChangedEvent();
        Task<List<Location>> GetOptimalLocations();
        Task<List<Location>> GetInitialLocationsFromFiles();
        /// <summary>
        /// The token defaults to default(CancellationToken), which can never be cancelled, so a
        /// caller that passes nothing has no way to abort the search.
        /// </summary>
        Task<Location> GetFastestGeneralLocation(GeneralLocation generalLocation, CancellationToken token = default);
    }
}
