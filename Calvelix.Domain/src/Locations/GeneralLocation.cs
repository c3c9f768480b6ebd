/*
 * A Location that also carries a list of child city locations and two flags, IsExpanded and
 * IsCity. Two constructors copy an existing GeneralLocation: one keeps its flags and sets a new
 * latency, the other takes new flags and a favorite state. A third wraps any Location under a new
 * name with an optional city list. Cities is never null after construction, because each
 * constructor falls back to an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations
{
    public class GeneralLocation : Location
    {
        /// <summary>
        /// Reuses the source's city list as the same list instance, not a copy, so changes to one
        /// show in the other. The expanded and city flags come from the arguments and default to
        /// false.
        /// </summary>
        public GeneralLocation(GeneralLocation copy, bool isFavorite, bool isExpanded = false, bool isCity = false)
            : base(copy, isFavorite)
        {
            Cities = copy.Cities ?? new List<Location>();
            IsExpanded = isExpanded;
            IsCity = isCity;
        }

        public GeneralLocation(Location copy, string name, List<Location> cities = null, bool isExpanded = false, bool isCity = false, bool isFavorite = false)
            : base(copy.Id,
                   name,
                   copy.ConnectionName,
                   copy.ConnectionIps,
                   copy.Code,
                   copy.Country,
                   copy.Region,
                   copy.Load,
                   copy.IsCountryUnique,
                   copy.Tags,
                   copy.Type,
                   copy.IsStatic,
                   copy.WireguardPublicKey,
                   copy.ExitLocationId,
                   copy.IsRecent,
                   isFavorite,
                   copy.ResolvedIp,
                   copy.Latency,
                   copy.DedicatedIpId)
        {
            Cities = cities ?? new List<Location>();
            IsExpanded = isExpanded;
            IsCity = isCity;
        }

        public GeneralLocation(GeneralLocation copy, long latency, bool isFavorite)
            : base(copy, latency, isFavorite)
        {
            Cities = copy.Cities ?? new List<Location>();
            IsExpanded = copy.IsExpanded;
            IsCity = copy.IsCity;
        }

        public List<Location> Cities { get; }
        public bool IsExpanded { get; set; }
        public bool IsCity { get; set; }
        public bool AreCitiesAvailable => Cities != null && Cities.Any();

        /// <summary>
        /// Swaps location for newLocation at the same position, so city order is kept. IndexOf
        /// matches by Equals, and if no city matches, nothing changes.
        /// </summary>
        public void UpdateCityLocation(Location location, Location newLocation)
        {
            var index = Cities.IndexOf(location);
            if (index < 0)
            {
                return;
            }

            Cities?.Remove(location);
            Cities?.Insert(index, newLocation);
        }
    }
}
