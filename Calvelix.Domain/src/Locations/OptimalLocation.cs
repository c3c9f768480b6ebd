/*
 * A Location that stands for an automatically chosen server of type Fastest or Nearest, either an
 * unresolved placeholder or resolved to a concrete server. The short code "ol" or "ll" marks the
 * type and serves as the flag until resolution; after that, FlagForCurrentConnection shows the
 * given country code. UnResolveLocation turns a resolved one back into a placeholder.
 * SaveAsLastUsedLocation records it as both the last and the last optimal location, and adds a
 * plain Location marked recent to the recent list. Equality adds IsResolved to the base
 * comparison.
 */
using System;
using System.Collections.Generic;
using Calvelix.Domain.Settings;

namespace Calvelix.Domain.Locations
{
    public class OptimalLocation : Location
    {
        /// <summary>
        /// Prefix of placeholder connection names built by the type-only constructor; Fastest gives
        /// "OptimalConnectionFastest".
        /// </summary>
        public const string OptimalConnectionNameStart = "OptimalConnection";
        private const string FastestType = "ol";
        private const string NearestType = "ll";

        /// <summary>
        /// Parameterless unresolved Fastest placeholder with load -1 and empty IPs and tags. It
        /// goes through the full constructor, so its flag becomes "ol".
        /// </summary>
        public OptimalLocation() : this(Guid.Empty,
                                        "Name",
                                        "OptimalConnectionOptimalName",
                                        new List<string>(),
                                        FastestType, 
                                        "Optimal location",
                                        FastestType,
                                        -1,
                                        true,
                                        false,
                                        new List<string>(),
                                        LocationType.Generic,
                                        OptimalLocationType.Fastest,
                                        "",
                                        "")
        {
        }

        /// <summary>
        /// Overrides the base tags. The full constructor hands base an empty list and then assigns
        /// this property from its argument; the type-only constructor leaves the empty initializer
        /// in place.
        /// </summary>
        public override List<string> Tags { get; } = new List<string>();
        /// <summary>
        /// Every instance reports itself as optimal, whatever it was built from.
        /// </summary>
        public override bool IsOptimal { get; } = true;

        /// <summary>
        /// Base gets empty tags, IsStatic false, no exit location, and neither recent nor favorite
        /// set. OptimalCode follows the type. The flag is the given code when resolved, and the
        /// optimal code otherwise, so an unresolved Nearest shows "ll".
        /// </summary>
        public OptimalLocation(Guid id,
                               string name,
                               string connectionName,
                               List<string> connectionIps,
                               string code,
                               string country,
                               string region,
                               int load,
                               bool isCountryUnique,
                               bool isResolved,
                               List<string> tags,
                               LocationType type,
                               OptimalLocationType optimalType,
                               string wireguardPublicKey,
                               string resolvedIp = "")
            : base(id,
                   name,
                   connectionName,
                   connectionIps,
                   code,
                   country,
                   region,
                   load,
                   isCountryUnique,
                   new List<string>(),
                   type,
                   false,
                   wireguardPublicKey,
                   Guid.Empty,
                   false,
                   false,
                   resolvedIp)
        {
            var optimalCode = GetOptimalCode(optimalType);

            OptimalCode = optimalCode;
            FlagForCurrentConnection = isResolved ? code : optimalCode;
            Tags = tags;
            IsResolved = isResolved;
            OptimalType = optimalType;
        }

        /// <summary>
        /// Unresolved placeholder for one type. Code matches the type, "ol" or "ll", while region
        /// is "ol" for both types. Tags keep their empty initializer.
        /// </summary>
        public OptimalLocation(OptimalLocationType type)
            : base(Guid.Empty,
                   "OptimalName",
                   $"{OptimalConnectionNameStart}{type}",
                   new List<string>(),
                   type == OptimalLocationType.Fastest ? FastestType : NearestType,
                   "Optimal location",
                   FastestType,
                   -1,
                   true,
                   new List<string>(),
                   LocationType.Generic,
                   false,
                   "",
                   Guid.Empty,
                   false)
        {
            IsResolved = false;
            var optimalCode = GetOptimalCode(type);

            OptimalCode = optimalCode;
            FlagForCurrentConnection = optimalCode;
            OptimalType = type;
        }

        public override string FlagForCurrentConnection { get; }
        public override bool IsResolved { get; }
        public override OptimalLocationType OptimalType { get; }

        /// <summary>
        /// Rebuilds from the same data with Guid.Empty as id and isResolved false, so the flag goes
        /// back to the optimal code. resolvedIp falls back to its empty default.
        /// </summary>
        public override Location UnResolveLocation()
        {
            return new OptimalLocation(Guid.Empty,
                                       Name,
                                       ConnectionName,
                                       ConnectionIps,
                                       Code,
                                       Country,
                                       Region,
                                       Load,
                                       IsCountryUnique,
                                       false,
                                       Tags,
                                       Type,
                                       OptimalType,
                                       WireguardPublicKey);
        }

        /// <summary>
        /// Both last-location settings store this object itself. The recent list instead gets a
        /// plain Location copied from its fields, with no exit location and recent passed as true,
        /// merged in by the base's GetNewRecentLocations.
        /// </summary>
        public override void SaveAsLastUsedLocation(UserSettings settings)
        {
            settings.LastLocation = this;
            settings.LastOptimalLocation = this;

            var locationToSave = new Location(Id,
                                              Name,
                                              ConnectionName,
                                              ConnectionIps,
                                              Code,
                                              Country,
                                              Region,
                                              Load,
                                              IsCountryUnique,
                                              Tags,
                                              Type,
                                              IsStatic,
                                              WireguardPublicKey, 
                                              Guid.Empty,
                                              true);

            settings.RecentLocations = GetNewRecentLocations(settings, locationToSave);
        }

        /// <summary>
        /// An object that isn't an OptimalLocation never passes this check. Resolved and unresolved
        /// instances with otherwise equal data are unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is OptimalLocation other && base.Equals(other) && other.IsResolved == IsResolved;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() + 1; //make sure that optimal location hash code always differs from regular location hash code
        }

        /// <summary>
        /// Any type other than Fastest, including None, maps to "ll".
        /// </summary>
        private static string GetOptimalCode(OptimalLocationType optimalLocationType)
        {
            return optimalLocationType == OptimalLocationType.Fastest ? FastestType : NearestType;
        }
    }
}
