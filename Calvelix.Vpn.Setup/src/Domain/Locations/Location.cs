/*
 * Models a VPN location as a set of read-only connection and display values, with DisplayText the
 * one public property assigned after construction. Variants are made through constructors that
 * clone an existing location and replace one value: resolved IP, latency or the optimal flags.
 * ToString builds the user-facing name from transit, static and optimal state, in that order of
 * priority. SaveAsLastUsedLocation writes the location into user settings, collapsing an optimal
 * multi-hop entry first, and ToFavorite returns a new instance with the favorite flag flipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Calvelix.Domain.Common;
using Calvelix.Domain.Common.Extensions;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;

namespace Calvelix.Domain.Locations
{
    public class Location : NotifyingDomainModel
    {
        private readonly Guid _id;
         private readonly Guid _exitLocationId;
        private readonly string _name;
        private readonly string _connectionName;
        private readonly List<string> _connectionIps;
        private readonly List<string> _tags;
        private readonly string _code;
        private readonly string _country;
        private readonly bool _isCountryUnique;
        /// <summary>
        /// Stays None for plain locations; DoubleLocation supplies a transit hop by overriding
        /// TransitLocation.
        /// </summary>
        private readonly Option<MultiHopLocation> _transitLocation = Option<MultiHopLocation>.None;
        private readonly string _region;
        private readonly int _load;
        /// <summary>
        /// Never reassigned here, so IsResolved is true unless a subclass overrides it.
        /// </summary>
        private readonly bool _isResolved = true;
        /// <summary>
        /// Set only by the copy constructor that takes optimal flags; the main constructor leaves
        /// it false.
        /// </summary>
        private readonly bool _isOptimal;
        private readonly string _resolvedIP;
        private readonly OptimalLocationType _optimalType = OptimalLocationType.None;
        private readonly bool _isTorrentFriendly;
        private readonly bool _isRecent;
        private readonly bool _isPeerToPeer;
        private readonly bool _isVirtual;
        private readonly bool _isPhysical;
        private readonly bool _isStatic;
        private readonly bool _isFavorite;
        private readonly string _wireguardPublicKey;
        private readonly long _latency;
        private readonly LocationType _type;
        private string _displayText;
        private readonly int? _dedicatedIpId;

        public Guid Id => _id;
        public Guid ExitLocationId => _exitLocationId;
        public string Name => _name;
        public string ConnectionName => _connectionName;
        public string UserFriendlyName => ToString();
        public List<string> ConnectionIps => _connectionIps;
        public virtual List<string> Tags => _tags;
        public string Code => _code;
        public string OptimalCode { get; protected set; }
        public string Country => _country;
        public bool IsCountryUnique => _isCountryUnique;
        public virtual Option<MultiHopLocation> TransitLocation => _transitLocation;
        public virtual string FlagForCurrentConnection => Code;
        public virtual string Region => _region;
        public virtual int Load => _load;
        public virtual bool IsResolved => _isResolved;
        public virtual bool IsOptimal => _isOptimal;
        public string ResolvedIp => _resolvedIP;
        public virtual OptimalLocationType OptimalType => _optimalType;
        public virtual bool IsTorrentFriendly => _isTorrentFriendly;
        public bool IsRecent => _isRecent;
        public virtual bool IsP2P => _isPeerToPeer;
        public virtual bool IsVirtual => _isVirtual;
        public virtual bool IsPhysical => _isPhysical;
        public virtual bool IsStatic => _isStatic;
        public bool IsFavorite => _isFavorite;
        public virtual string WireguardPublicKey => _wireguardPublicKey;
        public virtual long Latency => _latency;
        public virtual LocationType Type => _type;
        /// <summary>
        /// The setter goes through the base Set helper with the property name rather than assigning
        /// the field directly.
        /// </summary>
        public string DisplayText
        {
            get => _displayText;
            set
            {
                Set(ref _displayText, value, nameof(DisplayText));
            }
        }

        public int? DedicatedIpId => _dedicatedIpId;

        /// <summary>
        /// False for static locations and for the DedicatedIp type, true otherwise.
        /// </summary>
        public bool IsSdnAvailable => !IsStatic && !(Type == LocationType.DedicatedIp);

        /// <summary>
        /// Tags must not be null because the tag flags are read from it with Contains; the
        /// connection IP and tag lists are stored by reference, not copied.
        /// </summary>
        public Location(Guid id, string name, string connectionName, List<string> connectionIps, string code, string country,
            string region, int load, bool isCountryUnique, List<string> tags, LocationType type, bool isStatic,
            string wireguardPublicKey, Guid exitLocationId, bool isRecent = false, bool isFavorite = false, string resolvedIp = "", long latency = 0, int? dedicatedIpId = null)
        {
            Guard.NotEmpty(name, nameof(name));
            Guard.NotEmpty(connectionName, nameof(connectionName));
            Guard.NotNull(connectionIps, nameof(connectionIps));
            Guard.NotEmpty(code, nameof(code));

            _id = id;
            _name = name;
            _connectionName = connectionName;
            _connectionIps = connectionIps;
            _tags = tags;
            _code = code;
            OptimalCode = code;
            _country = country;
            _region = region;
            _isCountryUnique = isCountryUnique;
            _load = load;
            // A tag of virtual_location, physical_location or p2p sets the matching flag;
            // IsOptimal and OptimalType are not set by this constructor.
            _isVirtual = tags.Contains("virtual_location");
            _isPhysical = tags.Contains("physical_location");
            _isPeerToPeer = tags.Contains("p2p");
            _isStatic = isStatic;
            _isRecent = isRecent;
            _isFavorite = isFavorite;
            _type = type;
            _resolvedIP = resolvedIp;
            _wireguardPublicKey = wireguardPublicKey;
            _latency = latency;
            _exitLocationId = exitLocationId;
            _dedicatedIpId = dedicatedIpId;
        }

        /// <summary>
        /// The fields are readonly, but can still be overwritten here because the body runs inside
        /// a constructor, after the chained copy has filled them.
        /// </summary>
        public Location(Location copy, string resolvedIp) : this(copy)
        {
            _resolvedIP = resolvedIp;
        }

        public Location(Location copy, long latency) : this(copy)
        {
            _latency = latency;
        }

        public Location(Location copy, bool isOptimal, OptimalLocationType optimalType) : this(copy)
        {
            _isOptimal = isOptimal;
            _optimalType = optimalType;
        }

        /// <summary>
        /// The copy carries neither IsOptimal nor OptimalType, so they fall back to defaults
        /// unless the calling constructor sets them. Values come through the virtual
        /// getters, so subclass overrides feed in, but the result is always a plain Location with
        /// no transit hop.
        /// </summary>
        private Location(Location go)
            :this(go.Id, go.Name, go.ConnectionName, go.ConnectionIps, go.Code, go.Country,
             go.Region, go.Load, go.IsCountryUnique, go.Tags, go.Type, go.IsStatic, go.WireguardPublicKey, go.ExitLocationId, go.IsRecent, go.IsFavorite, go.ResolvedIp, go.Latency, go.DedicatedIpId)
        {
            
        }

        public override bool Equals(object obj)
        {
            // Requires the same runtime type and compares connection name, name, code,
            // country-unique flag and WireGuard key but not Id, so two records with different Ids
            // can be equal.
            return obj is Location otherConfig
                   && GetType() == otherConfig.GetType()
                   && otherConfig.ConnectionName == ConnectionName
                   && otherConfig.Name == Name
                   && otherConfig.Code == Code
                   && otherConfig.IsCountryUnique == IsCountryUnique
                   && otherConfig.WireguardPublicKey == WireguardPublicKey;
        }

        /// <summary>
        /// Matches Equals because equal locations share ConnectionName, which the constructor
        /// guards as non-empty.
        /// </summary>
        public override int GetHashCode() => ConnectionName.GetHashCode();

        public override string ToString()
        {
            // A transit hop takes priority: the text is the entry country, a dash, then the exit
            // country.
            if (TransitLocation.HasValue)
            {
                return TransitLocation.Value.Country + " — " + Country;
            }

            if (IsStatic)
            {
                try
                {
                    // Takes the first run of digits in ConnectionName and parses it, dropping
                    // leading zeros: a name containing 012 gives #12 and the text Country Name
                    // #12. With no digits the match is empty and int.Parse throws, which the catch
                    // absorbs so the switch below decides the text.
                    var physical = "#" + $"{int.Parse(Regex.Match(ConnectionName, @"\d+").Value)}";

                    return Country + " " + Name + " " + physical;
                }
                catch (Exception)
                {
                    // try virtual / physical locations
                }
            }

            // Fastest and Nearest show fixed labels; otherwise a country-unique location shows
            // only its country (empty if null) and others add the name.
            switch (OptimalType)
            {
                case OptimalLocationType.Fastest:
                    return "Virtual location";
                case OptimalLocationType.Nearest:
                    return "Physical location";
                default:
                    return IsCountryUnique ? Country ?? "" : Country + " " + Name;
            }
        }

        public virtual Location UnResolveLocation() => this;

        public virtual void SaveAsLastUsedLocation(UserSettings settings)
        {
            // Requires that a MultiHop-typed instance be a DoubleLocation, since
            // ResetOptimalMultiHopLocation casts to it.
            var locationToSave = Type == LocationType.MultiHop ? ResetOptimalMultiHopLocation() : this;

            settings.LastLocation = locationToSave;

            var recentLocations = new List<Location> { locationToSave };
            recentLocations.AddRange(settings.RecentLocations);

            // The saved location leads the list, which is deduped by Id and capped at three: with
            // recent A, B, C and new D, it becomes D, A, B.
            recentLocations = recentLocations.DistinctBy(c => c.Id).Take(3).ToList();

            settings.RecentLocations = recentLocations;
        }

        public Location ToFavorite()
        {
            // Both branches clear IsRecent and the resolved IP and flip IsFavorite rather than set
            // it, so calling twice restores the original flag.
            if (!TransitLocation.HasValue)
            {
                // Latency is kept, but DedicatedIpId is not passed and becomes null.
                return new Location(Id, Name, ConnectionName, ConnectionIps, Code, Country,
                     Region, Load, IsCountryUnique, Tags, Type, IsStatic, WireguardPublicKey, ExitLocationId, false, !IsFavorite, "", Latency);
            }

            // This path goes through the DoubleLocation constructor, which drops tags and latency.
            return new DoubleLocation(Id, Name, ConnectionName, ConnectionIps, Code, Country, IsCountryUnique, Region, Load, TransitLocation.Value, WireguardPublicKey, ExitLocationId, false, !IsFavorite);
        }

        public string GetSdnUnit()
        {
            // Returns the text before the first dot, or the whole name if it has no dot; for
            // node7.eu it returns node7.
            return ConnectionName.Split('.')[0];
        }

        public DoubleLocation ResetOptimalMultiHopLocation()
        {
            // The cast fails unless this is a DoubleLocation, and the transit hop is read through
            // Value, so it must be present.
            var doubleLocation = (DoubleLocation)this;
            var transitLocation = doubleLocation.TransitLocation.Value;
            // An optimal transit is rebuilt from an OptimalLocation made from its OptimalType
            // alone, so none of the current transit's other values are copied; a non-optimal
            // transit keeps the same instance.
            return transitLocation.IsOptimal ? new DoubleLocation(doubleLocation, new OptimalLocation(transitLocation.OptimalType)) : doubleLocation;
        }
    }


    public sealed class LocationsChangedEventArgs : EventArgs
    {
        private readonly List<Location> _locations;
        public LocationsChangedEventArgs(List<Location> locations)
        {
            this._locations = locations;
        }
        public List<Location> Locations => _locations;
    }
}
