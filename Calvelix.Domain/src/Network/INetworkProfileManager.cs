/*
 * Declares storage of optimal locations with an OptimalLocationsSaved event and inherits
 * IInitialization. Saving is asynchronous, while reading the locations and the last prefetch time
 * is synchronous.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Network 
{
	public interface INetworkProfileManager : IInitialization
	{
		event EventHandler OptimalLocationsSaved;
		DateTimeOffset GetLastLocationPrefetchTime();
		Task SaveOptimalLocations(List<Location> locations);
		IEnumerable<Location> GetOptimalLocations();
	}
}
