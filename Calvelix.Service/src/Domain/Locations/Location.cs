/*
 * Models a VPN location as a mostly read-only value set through its constructors, and derives
 * flags such as IsVirtual, IsPhysical and IsP2P from its tags. Several copy constructors rebuild a
 * location through the main constructor while changing one value: the resolved IP, the latency or
 * the optimal state. ToString builds the user-facing name by checking multi-hop, then static, then
 * optimal type, then country uniqueness, in that order. SaveAsLastUsedLocation writes the location
 * into UserSettings, first resetting an optimal multi-hop entry, and keeps a short history by Id.
 * ToFavorite and ResetOptimalMultiHopLocation return new instances rather than changing this one.
 */
using Calvelix.Domain.Common;
using Calvelix.Domain.Common.Extensions;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Settings;
using Calvelix.Messages.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Calvelix.Utilities;

namespace Calvelix.Domain.Locations
{
    public class Location : NotifyingDomainModel
    {
        public Location(
            Guid id,
            string name,
            string connectionName,
            List<string> connectionIps,
            string code,
            string country,
            string region,
            int load,
            bool isCountryUnique,
            List<string> tags,
            LocationType type,
            bool isStatic,
            string wireguardPublicKey,
            Guid exitLocationId,
            bool isRecent = false,
            bool isFavorite = false,
            string resolvedIp = "",
            long latency = 0,
            int? dedicatedIpId = null
        )
        {
            // Tags is not checked here, but it is read by Contains below, so a null list fails
            // during construction.
            Guard.NotEmpty(name, "name");
            Guard.NotEmpty(connectionName, "connectionName");
            Guard.NotNull(connectionIps, "connectionIps");
            Guard.NotEmpty(code, "code");

            _id = id;
            _name = name;
            _connectionName = connectionName;
            // The caller's list is stored as it is, so later changes to that list show through
            // ConnectionIps.
            _connectionIps = connectionIps;
            _tags = tags;
            _code = code;
            // Starts out equal to Code, and subclasses may change it through the protected setter.
            _optimalCode = code;
            _country = country;
            _region = region;
            _isCountryUnique = isCountryUnique;
            _load = load;
            // Matching is exact and case-sensitive: for example, tags ["p2p", "virtual"] give
            // IsP2P and IsVirtual true and IsPhysical false.
            _isVirtual = tags.Contains("virtual");
            _isPhysical = tags.Contains("physical");
            _isP2P = tags.Contains("p2p");
            _isStatic = isStatic;
            _isRecent = isRecent;
            _isFavorite = isFavorite;
            _type = type;
            _resolvedIp = resolvedIp;
            _wireguardPublicKey = wireguardPublicKey;
            _latency = latency;
            _exitLocationId = exitLocationId;
            _dedicatedIpId = dedicatedIpId;
        }

        public Location(Location copy, string resolvedIp) : this(copy)
        {
            _resolvedIp = resolvedIp;
        }

        public Location(Location copy, long latency) : this(copy)
        {
            _latency = latency;
        }

        /// <summary>
        /// Setting OptimalType to Fastest or Nearest makes ToString return that word in place of
        /// the country.
        /// </summary>
        public Location(Location copy, bool isOptimal, OptimalLocationType optimalType) : this(copy)
        {
            _isOptimal = isOptimal;
            _optimalType = optimalType;
        }

        /// <summary>
        /// Copies through the main constructor, so the result is always a plain Location. A transit
        /// location, IsOptimal and OptimalType are not carried over.
        /// </summary>
        private Location(Location copy)
            : this(copy.Id,
                copy.Name,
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
                copy.IsFavorite,
                copy.ResolvedIp,
                copy.Latency,
                copy.DedicatedIpId)
        {
        }

        /// <summary>
        /// No constructor sets this field, so it stays null until the DisplayText setter is used.
        /// </summary>
        private string
            _displayText;

        public Guid Id => _id;
        private readonly Guid _id;

        public Guid ExitLocationId => _exitLocationId;
        private readonly Guid _exitLocationId;

        public string Name => _name;
        private readonly string _name;

        public string ConnectionName => _connectionName;
        private readonly string _connectionName;

        /// <summary>
        /// Recomputed from ToString on every read.
        /// </summary>
        public string UserFriendlyName => ToString();

        public List<string> ConnectionIps => _connectionIps;
        private readonly List<string> _connectionIps;

        public virtual List<string> Tags => _tags;
        private readonly List<string> _tags;

        public string Code => _code;
        private readonly string _code;

        public string OptimalCode
        {
            get { return _optimalCode; }
            protected set { _optimalCode = value; }
        }
        private string _optimalCode;

        public string Country => _country;
        private readonly string _country;

        public bool IsCountryUnique => _isCountryUnique;
        private readonly bool _isCountryUnique;

        public virtual Option<MultiHopLocation> TransitLocation => _transitLocation;
        /// <summary>
        /// Nothing in this class assigns it, so a plain Location always reports None. Only an
        /// override supplies a transit location.
        /// </summary>
        private readonly Option<MultiHopLocation> _transitLocation = Option<MultiHopLocation>.None;

        public virtual string FlagForCurrentConnection => Code;

        public virtual string Region => _region;
        private readonly string _region;

        public virtual int Load => _load;
        private readonly int _load;

        public virtual bool IsResolved => _isResolved;
        /// <summary>
        /// Always true here, because no constructor changes it.
        /// </summary>
        private readonly bool _isResolved = true;

        public virtual bool IsOptimal => _isOptimal;
        private readonly bool _isOptimal = false;

        public string ResolvedIp => _resolvedIp;
        private readonly string _resolvedIp;

        public virtual OptimalLocationType OptimalType => _optimalType;
        private readonly OptimalLocationType _optimalType = OptimalLocationType.None;

        public virtual bool IsTorrentFriendly => _isTorrentFriendly;
        /// <summary>
        /// Never assigned, so it is false unless an override changes the property.
        /// </summary>
        private readonly bool _isTorrentFriendly;

        public bool IsRecent => _isRecent;
        private readonly bool _isRecent;

        public virtual bool IsP2P => _isP2P;
        private readonly bool _isP2P;

        public virtual bool IsVirtual => _isVirtual;
        private readonly bool _isVirtual;

        public virtual bool IsPhysical => _isPhysical;
        private readonly bool _isPhysical;

        public virtual bool IsStatic => _isStatic;
        private readonly bool _isStatic;

        public bool IsFavorite => _isFavorite;
        private readonly bool _isFavorite;

        public virtual string WireguardPublicKey => _wireguardPublicKey;
        private readonly string _wireguardPublicKey;

        public virtual long Latency => _latency;
        private readonly long _latency;

        public virtual LocationType Type => _type;
        private readonly LocationType _type;

        public string DisplayText
        {
            get => _displayText;
            set => Set(ref _displayText, value, "DisplayText");
        }

        public int? DedicatedIpId => _dedicatedIpId;
        private readonly int? _dedicatedIpId;

        /// <summary>
        /// False for static locations and for the DedicatedIp type.
        /// </summary>
        public bool IsSdnAvailable => !IsStatic && Type != LocationType.DedicatedIp;

        /// <summary>
        /// Id, load, latency and IPs are not compared. Two instances with different Ids but the
        /// same names, code, uniqueness flag and key are equal, as long as their runtime types
        /// match.
        /// </summary>
        public override bool Equals(object obj)
        {
            var location = obj as Location;

            return location != null
                   && GetType() == location.GetType()
                   && location.ConnectionName == ConnectionName
                   && location.Name == Name
                   && location.Code == Code
                   && location.IsCountryUnique == IsCountryUnique
                   && location.WireguardPublicKey == WireguardPublicKey;
        }

        public override int GetHashCode()
        {
            // Hashes only ConnectionName, which equal instances always share.
            return ConnectionName.GetHashCode();
        }

        public override string ToString()
        {
            // Multi hop
            if (TransitLocation.HasValue)
            {
                return $"{TransitLocation.Value.Country} - {Country}";
            }

            // Virtual location
            if (IsStatic)
            {
                try
                {
                    // Takes the trailing digits of ConnectionName and pads them to two places,
                    // with the closing bracket inside the format string: for a connection name
                    // ending in "7", the result is "(07)", giving "Country - Name - (07)". If
                    // there are no trailing digits, the match is empty and int.Parse throws, so
                    // the catch lets the name fall through to the rules below.
                    var friendlyNamePart = "(" + string.Format("{0:00})", int.Parse(Regex.Match(ConnectionName, @"\d+$").Value));
                    return $"{Country} - {Name} - {friendlyNamePart}";
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            // Optimal location
            switch (OptimalType)
            {
                case OptimalLocationType.Fastest:
                    return "Fastest";
                case OptimalLocationType.Nearest:
                    return "Nearest";
                default:
                    if (!IsCountryUnique)
                    {
                        return $"{Country} - {Name}";
                    }

                    // A country-unique location shows only its country, or an empty string when
                    // Country is null.
                    return Country ?? "";
            }
        }

        public virtual Location UnResolveLocation()
        {
            return this;
        }

        public virtual void SaveAsLastUsedLocation(UserSettings settings)
        {
            // We now want to save the "unresolved" empty location as the last used
            var unResolvedLocation = this;

            switch (Type)
            {
                // if it's a double it could have an unresolved optimal entry
                case LocationType.MultiHop:
                    // The cast inside that method needs this instance to be a DoubleLocation
                    // whenever Type is MultiHop.
                    unResolvedLocation = ResetOptimalMultiHopLocation();
                    break;
            }

            settings.LastLocation = unResolvedLocation;

            var locationsHistory = new List<Location> { unResolvedLocation };
            locationsHistory.AddRange(settings.RecentLocations);
            // The location just used goes first, ahead of the older entries. The list is then
            // reduced to one entry per Id and cut to at most three.
            locationsHistory = locationsHistory.DistinctBy(x => x.Id).Take(3).ToList();

            settings.RecentLocations = locationsHistory;
        }

        public Location ToFavorite()
        {
            // now we need to handle non-multihop exits as regular locations
            if (!TransitLocation.HasValue)
            {
                // Flips IsFavorite and clears IsRecent and the resolved IP. DedicatedIpId,
                // IsOptimal and OptimalType are not passed, so they reset to their defaults.
                return new Location(Id, Name, ConnectionName, ConnectionIps, Code, Country, Region, Load, IsCountryUnique, Tags, Type, IsStatic, WireguardPublicKey, ExitLocationId, false, !IsFavorite, "", Latency);
            }

            // Goes through the main DoubleLocation constructor, so tags become empty and latency 0
            // in the copy.
            return new DoubleLocation(Id, Name, ConnectionName, ConnectionIps, Code, Country, IsCountryUnique, Region, Load, TransitLocation.Value, WireguardPublicKey, ExitLocationId, false, !IsFavorite);
        }

        public string GetSdnUnit()
        {
            // Returns the text before the first dot, or the whole ConnectionName if it has no dot:
            // for example, "abc.def" gives "abc".
            return ConnectionName.Split(new[] { '.' }).FirstOrDefault();
        }

        public DoubleLocation ResetOptimalMultiHopLocation()
        {
            // If the entry location of the multihop object is set to optimal, reset it.
            var doubleLocation = (DoubleLocation)this;
            var transitLocation = doubleLocation.TransitLocation.Value;

            if (transitLocation.IsOptimal)
            {
                // The new entry is built from the optimal type alone, so the specific resolved
                // entry is dropped. The exit details and the rest of the location are kept.
                return new DoubleLocation(doubleLocation, new OptimalLocation(transitLocation.OptimalType));
            }

            return doubleLocation;
        }
    }
}
