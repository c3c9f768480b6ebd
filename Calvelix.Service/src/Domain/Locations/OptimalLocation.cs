/*
 * Location subtype for automatically chosen endpoints, which can be unresolved or resolved to a
 * concrete server. Each constructor derives an optimal code from the optimal type and picks the
 * flag for the current connection: the server's own code when resolved, otherwise the optimal
 * code. Saving as last used stores this instance in the settings and puts a plain Location copy at
 * the head of a recent list capped at three. Equality adds IsResolved on top of base location
 * equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Domain.Settings;

namespace Calvelix.Domain.Locations
{
    public class OptimalLocation : Location
    {
        public const string OptimalConnectionNameStart = "OptimalConnection";
        private readonly string flagForCurrentConnection;
        private readonly bool isResolved;

        /// <summary>
        /// Builds an unresolved Fastest location with an empty id, load -1, no IPs or tags and an
        /// empty WireGuard key, through the full constructor.
        /// </summary>
        public OptimalLocation()
            : this(Guid.Empty, "Fastest", "optimal", new List<string>(), "fast", "auto", "fast", -1, true, false, new List<string>(), LocationType.Generic, OptimalLocationType.Fastest, "")
        {
        }

        /// <summary>
        /// The type-only constructor never assigns tags, so it keeps this empty list, while the
        /// full constructor replaces it with the caller's list. isOptimal stays true for every
        /// instance.
        /// </summary>
        private readonly List<string> tags = new List<string>();
        private readonly bool isOptimal = true;
        private readonly OptimalLocationType optimalType;

        public OptimalLocation(Guid id, string name, string connectionName, List<string> connectionIps,  string code, string country, string region, int load, bool isCountryUnique, bool isResolved,
            List<string> tags, LocationType type, OptimalLocationType optimalType, string wireguardPublicKey)
            : base(id, name, connectionName, connectionIps, code, country, region, load, isCountryUnique, new List<string>(), type, false, wireguardPublicKey)
        {
            var optimalCode = GetStringFromOptimalLocationType(optimalType);
            OptimalCode = optimalCode;
            // Example: a resolved location with code "de" shows "de", while an unresolved Fastest
            // one shows "fast".
            flagForCurrentConnection = isResolved ? code : optimalCode;
            this.tags = tags;
            this.isResolved = isResolved;
            this.optimalType = optimalType;
        }

        public OptimalLocation(OptimalLocationType type)
            : base(Guid.Empty, "Optimal", $"{OptimalConnectionNameStart}.{type}", new List<string>(), type == OptimalLocationType.Fastest ? "fast" : "scdn", "auto",
                "fast", -1, true, new List<string>(), LocationType.Generic)
        {
            isResolved = false;
            var optimalCode = GetStringFromOptimalLocationType(type);
            OptimalCode = optimalCode;
            flagForCurrentConnection = optimalCode;
            this.optimalType = type;
        }

        public override string FlagForCurrentConnection => flagForCurrentConnection;

        public override bool IsResolved => isResolved;

        public override List<string> Tags => tags;

        public override bool IsOptimal => isOptimal;

        public override OptimalLocationType OptimalType => optimalType;

        public override Location UnResolveLocation()
        {
            // Returns a copy with an empty id and isResolved false, so its flag falls back to the
            // optimal code. All other values, including tags and key, carry over.
            return new OptimalLocation(Guid.Empty, Name, ConnectionName, ConnectionIps, Code, Country, Region, Load, IsCountryUnique, false,
                Tags, Type, OptimalType, WireguardPublicKey);
        }

        public override void SaveAsLastUsedLocation(UserSettings settings)
        {
            // Both settings point at this same instance, not at copies.
            settings.LastLocation = this;
            settings.LastOptimalLocation = this;

            // The recent entry is a new plain Location built from this one's values, so later
            // comparisons use Location's equality rather than the IsResolved-aware override.
            var filtered = new List<Location>
            {
                new Location(Id, Name, ConnectionName, ConnectionIps, Code, Country, Region, Load, IsCountryUnique, Tags, Type, IsStatic, WireguardPublicKey,
                    Guid.Empty, true)
            };

            // Keeps at most two earlier entries that don't equal the new one, capping the list at
            // three. Example: recents [A, X, B, C] with X saved become [X, A, B].
            filtered.AddRange(settings.RecentLocations.Where(l => !l.Equals(filtered[0])).Take(2));
            settings.RecentLocations = filtered;
        }

        public override bool Equals(object obj)
        {
            if (obj is OptimalLocation locationObj)
            {
                if (base.Equals(locationObj))
                {
                    // Base-equal optimal locations still differ if only one of them is resolved.
                    return locationObj.IsResolved == IsResolved;
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Equal OptimalLocations are always base-equal, so offsetting the base hash by one
            // keeps their hashes matching.
            return base.GetHashCode() + 1;
        }

        private static string GetStringFromOptimalLocationType(OptimalLocationType type)
        {
            // Any type other than Fastest maps to "scdn", matching the code chosen in the
            // type-only constructor.
            return type == OptimalLocationType.Fastest ? "fast" : "scdn";
        }
    }
}
