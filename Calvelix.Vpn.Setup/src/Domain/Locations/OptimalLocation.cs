/*
 * A Location whose IsOptimal is always true and which carries an OptimalLocationType. While
 * unresolved it shows a placeholder code derived from that type as its flag; once resolved it
 * shows the code it was built with. Tags are kept here rather than in the base. UnResolveLocation
 * returns an unresolved copy, SaveAsLastUsedLocation stores the instance in user settings and puts
 * a plain Location copy at the head of the recents, and equality adds the resolved flag to the
 * base comparison.
 */
using Calvelix.Domain.Settings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Locations
{
    public class OptimalLocation : Location
    {
        public const string OptimalConnectionNameStart = "OptimalConnection";
        private readonly string _flagForCurrentConnection;
        private readonly bool _isResolved;
        private readonly OptimalLocationType _optimalType;
        private readonly List<string> _tags = new List<string>();
        /// <summary>
        /// Never reassigned, so IsOptimal is always true for this class.
        /// </summary>
        private readonly bool _isOptimal = true;

        /// <summary>
        /// Parameterless form: an unresolved Fastest placeholder with an empty id, load -1 and
        /// empty lists.
        /// </summary>
        public OptimalLocation()
            : this(Guid.Empty, "Random", "Random", new List<string>(), "", "", "", -1, true, false, new List<string>(), LocationType.Generic, OptimalLocationType.Fastest, "")
        {
        }

        /// <summary>
        /// The base receives an empty list in place of tags and fixed defaults for the trailing
        /// values; the given tags are kept in _tags and returned by the overridden Tags instead.
        /// </summary>
        public OptimalLocation(Guid id, string name, string connectionName, List<string> connectionIps, string code, string country, string region, int load, bool isCountryUnique, bool isResolved, List<string> tags, LocationType type, OptimalLocationType optimalType, string wireguardPublicKey)
            : base(id, name, connectionName, connectionIps, code, country, region, load, isCountryUnique, new List<string>(), type, false, wireguardPublicKey, Guid.Empty, false, false, "", 0L, default(int?))
        {
            string text = GetOptimalCode(optimalType);
            OptimalCode = text;
            // Resolved, the flag is the real code, so a resolved Fastest built with code "de"
            // shows "de"; unresolved, it shows the type's placeholder "Us".
            _flagForCurrentConnection = (isResolved ? code : text);
            _tags = tags;
            _isResolved = isResolved;
            _optimalType = optimalType;
        }

        /// <summary>
        /// Unresolved placeholder for a type: the connection name is "OptimalConnection" plus the
        /// enum name, e.g. "OptimalConnectionFastest", Code matches GetOptimalCode, and Tags stays
        /// the empty list from the field initializer.
        /// </summary>
        public OptimalLocation(OptimalLocationType type)
            : base(Guid.Empty, "Fastest", "OptimalConnection" + type, new List<string>(), (type == OptimalLocationType.Fastest) ? "Us" : "us_ded", "", "", -1, true, new List<string>(), LocationType.Generic, false, "", Guid.Empty, false, false, "", 0L, default(int?))
        {
            _isResolved = false;
            string text = GetOptimalCode(type);
            OptimalCode = text;
            _flagForCurrentConnection = text;
            _optimalType = type;
        }

        public override string FlagForCurrentConnection
        {
            get
            {
                return _flagForCurrentConnection;
            }
        }

        public override bool IsResolved
        {
            get
            {
                return _isResolved;
            }
        }

        public override List<string> Tags
        {
            get
            {
                return _tags;
            }
        }

        public override bool IsOptimal
        {
            get
            {
                return _isOptimal;
            }
        }

        public override OptimalLocationType OptimalType
        {
            get
            {
                return _optimalType;
            }
        }

        public override Location UnResolveLocation()
        {
            // Rebuilds through the full constructor with isResolved false and an empty id, keeping
            // the other values; the flag then falls back to the type's placeholder code.
            return new OptimalLocation(Guid.Empty, Name, ConnectionName, ConnectionIps, Code, Country, Region, Load, IsCountryUnique, false, Tags, Type, OptimalType, WireguardPublicKey);
        }

        public override void SaveAsLastUsedLocation(UserSettings settings)
        {
            // The same instance becomes both LastLocation and LastOptimalLocation.
            OptimalLocation context = this;
            settings.LastLocation = context;
            settings.LastOptimalLocation = context;
            // The recent entry is a plain Location built from this one's current values, so the
            // recents hold no OptimalLocation.
            List<Location> recentLocationsWithoutCurrent = new List<Location>
            {
                new Location(Id, Name, ConnectionName, ConnectionIps, Code, Country, Region, Load, IsCountryUnique, Tags, Type, IsStatic, WireguardPublicKey, Guid.Empty, true, false, "", 0L, default(int?))
            };
            // Earlier entries equal to that copy are dropped and at most two others kept, capping
            // the list at three with the newest first; e.g. recents [X, A, B, C] where X equals
            // the copy become [copy, A, B].
            recentLocationsWithoutCurrent.AddRange(settings.RecentLocations.Where((Location rl) => !rl.Equals(recentLocationsWithoutCurrent[0])).Take(2));
            settings.RecentLocations = recentLocationsWithoutCurrent;
        }

        public override bool Equals(object obj)
        {
            OptimalLocation optimalLocation = obj as OptimalLocation;
            if (optimalLocation != null && base.Equals(optimalLocation))
            {
                // A resolved and an unresolved location that the base finds equal are still
                // unequal here, and an object that isn't an OptimalLocation never matches.
                return optimalLocation.IsResolved == IsResolved;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Derived only from the base hash, so it stays consistent with Equals as long as the
            // base hash is consistent with base.Equals.
            return 1 + base.GetHashCode();
        }

        /// <summary>
        /// Fastest maps to "Us"; every other type maps to "us_ded".
        /// </summary>
        private static string GetOptimalCode(OptimalLocationType optimalType)
        {
            if (optimalType == OptimalLocationType.Fastest)
            {
                return "Us";
            }
            return "us_ded";
        }
    }
}
