/*
 * Location model that is immutable apart from the display texts; each variant is a new object
 * built by a copy constructor. The main constructor checks its inputs, sets OptimalCode to Code
 * and reads the virtual, physical and P2P flags from the tags. Equality, hashing and ToString all
 * use the connection name, and dedicated IP locations also compare their first connection IP.
 * SaveAsLastUsedLocation writes the location into UserSettings and rebuilds the recent-locations
 * list from it. Multi-hop locations are first cast to DoubleLocation and have their optimal
 * transit reset.
 */
using Calvelix.Domain.Common;
using Calvelix.Domain.Locations.Labels;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;

namespace Calvelix.Domain.Locations
{
	public partial class Location : NotifyingDomainModel
	{
		/// <summary>
		/// Cap used by GetNewRecentLocations, so settings keep at most three recent locations.
		/// </summary>
		public const int MaxListSize = 3;

		/// <summary>
		/// Backing field for DisplayText; writes go through the base class's Set helper rather than
		/// plain assignment.
		/// </summary>
		private string _displayText;

		/// <summary>
		/// Passes every field back through the main constructor, so the guards run again and the
		/// tag flags are recomputed. IsOptimal, OptimalType and TransitLocation are not constructor
		/// arguments, so the copy falls back to their defaults.
		/// </summary>
		private Location(Location copy)
			: this(copy.Id, copy.Name, copy.ConnectionName, copy.ConnectionIps, copy.Code, copy.Country, copy.Region, copy.Load, copy.IsCountryUnique, copy.Tags, copy.Type, copy.IsStatic, copy.WireguardPublicKey, copy.ExitLocationId, copy.IsRecent, copy.IsFavorite, copy.ResolvedIp, copy.Latency, copy.DedicatedIpId)
		{
		}

		public virtual Option<MultiHopLocation> TransitLocation { get; } = Option<MultiHopLocation>.None;

		public virtual bool IsResolved { get; } = true;

		public virtual OptimalLocationType OptimalType { get; } = OptimalLocationType.None;

		/// <summary>
		/// Name, connectionName and code must be non-empty and connectionIps non-null. Tags is
		/// dereferenced below, so a null list would throw there.
		/// </summary>
		public Location(System.Guid id, string name, string connectionName, List<string> connectionIps, string code, string country, string region, int load, bool isCountryUnique, List<string> tags, LocationType type, bool isStatic, string wireguardPublicKey, System.Guid exitLocationId, bool isRecent = false, bool isFavorite = false, string resolvedIp = "", long latency = 0, int? dedicatedIpId = null)
		{
			Guard.NotEmpty(name, "name");
			Guard.NotEmpty(connectionName, "connectionName");
			Guard.NotNull(connectionIps, "connectionIps");
			Guard.NotEmpty(code, "code");
			Id = id;
			Name = name;
			ConnectionName = connectionName;
			ConnectionIps = connectionIps;
			Tags = tags;
			Code = code;
			OptimalCode = code;
			Country = country;
			Region = region;
			IsCountryUnique = isCountryUnique;
			Load = load;
			// Exact, case-sensitive tag matches: tags ["virtual","p2p"] give IsVirtual and IsP2P
			// true and IsPhysical false.
			IsVirtual = tags.Contains("virtual");
			IsPhysical = tags.Contains("physical");
			IsP2P = tags.Contains("p2p");
			IsStatic = isStatic;
			IsRecent = isRecent;
			IsFavorite = isFavorite;
			Type = type;
			ResolvedIp = resolvedIp;
			WireguardPublicKey = wireguardPublicKey;
			Latency = latency;
			ExitLocationId = exitLocationId;
			DedicatedIpId = dedicatedIpId;
			IsCustom = type == LocationType.Custom;
		}

		public Location(Location copy, bool isFavorite)
			: this(copy)
		{
			IsFavorite = isFavorite;
		}

		public Location(Location copy, string resolvedIp)
			: this(copy)
		{
			ResolvedIp = resolvedIp;
		}

		public Location(Location copy, string resolvedIp, List<string> connectionIps)
			: this(copy)
		{
			ResolvedIp = resolvedIp;
			ConnectionIps = connectionIps;
		}

		/// <summary>
		/// isFavorite defaults to false, so a latency update clears the favorite flag unless the
		/// caller passes it again.
		/// </summary>
		public Location(Location copy, long latency, bool isFavorite = false)
			: this(copy)
		{
			Latency = latency;
			IsFavorite = isFavorite;
		}

		/// <summary>
		/// Only this constructor sets IsOptimal and OptimalType; the other copies reset them to
		/// false and None.
		/// </summary>
		public Location(Location copy, bool isOptimal, OptimalLocationType optimalType)
			: this(copy)
		{
			IsOptimal = isOptimal;
			OptimalType = optimalType;
		}

		public System.Guid Id { get; }

		public System.Guid ExitLocationId { get; }

		public string Name { get; }

		public string ConnectionName { get; }

		public string UserFriendlyName => ToString();

		public List<string> ConnectionIps { get; }

		public virtual List<string> Tags { get; }

		public string Code { get; }

		public string OptimalCode { get; protected set; }

		public string Country { get; }

		public bool IsCountryUnique { get; }

		public virtual string FlagForCurrentConnection => Code;

		public virtual string Region { get; }

		public virtual int Load { get; }

		public virtual bool IsOptimal { get; }

		public string ResolvedIp { get; }

		public virtual bool IsTorrentFriendly { get; }

		public bool IsRecent { get; }

		public virtual bool IsP2P { get; }

		public virtual bool IsVirtual { get; }

		public virtual bool IsPhysical { get; }

		public virtual bool IsStatic { get; }

		public bool IsFavorite { get; }

		public virtual string WireguardPublicKey { get; }

		public virtual long Latency { get; }

		public virtual LocationType Type { get; }

		public string TranslatedCountry { get; set; }

		public string DisplayText
		{
			get
			{
				return _displayText;
			}
			set
			{
				Set(ref _displayText, value, "DisplayText");
			}
		}

		public int? DedicatedIpId { get; }

		public bool IsCustom { get; }

		public bool IsSdnAvailable => !IsStatic && Type != LocationType.DedicatedIp;

		/// <summary>
		/// Dedicated IP and multi-hop locations are excluded from measurement, for example of
		/// latency.
		/// </summary>
		public bool IsMeasurable => Type != LocationType.DedicatedIp && Type != LocationType.MultiHop;

		/// <summary>
		/// Case-insensitive comparison, so a Code of "MANUAL" or "manual" both match the label's
		/// text.
		/// </summary>
		public bool IsManual => Code.Equals(LocationLabels.Manual, System.StringComparison.OrdinalIgnoreCase);

		public string ConnectionNameForIpResolver
		{
			get
			{
				// For multi-hop locations the transit's connection name is used; otherwise this
				// location's own.
				return TransitLocation.Map((MultiHopLocation transitLocation) => transitLocation.ConnectionName).GetValueOrDefault(ConnectionName);
			}
		}

		public override bool Equals(object obj)
		{
			// Id is not compared. Two locations are equal when their runtime type, Type, names,
			// code, country uniqueness and WireGuard key match. If either one is a dedicated IP
			// location, their first connection IPs must also match.
			return obj is Location location && GetType() == location.GetType() && Type == location.Type && location.ConnectionName == ConnectionName && location.Name == Name && location.Code == Code && location.IsCountryUnique == IsCountryUnique && location.WireguardPublicKey == WireguardPublicKey && ((location.Type != LocationType.DedicatedIp && Type != LocationType.DedicatedIp) || IsDedicatedIpWithEqualIp(location));
		}

		/// <summary>
		/// Stricter than Equals: both must be dedicated IP locations and both IP lists must be
		/// non-empty. Runtime type and WireGuard key are not checked.
		/// </summary>
		public bool IsDedicatedIpLocationEqual(Location newLocation)
		{
			return Type == LocationType.DedicatedIp && newLocation.Type == LocationType.DedicatedIp && ConnectionIps.Any() && newLocation.ConnectionIps.Any() && ConnectionIps.First() == newLocation.ConnectionIps.First() && ConnectionName == newLocation.ConnectionName && Name == newLocation.Name && Code == newLocation.Code && IsCountryUnique == newLocation.IsCountryUnique;
		}

		public override int GetHashCode()
		{
			// Hashing only ConnectionName stays consistent with Equals, which always requires
			// equal connection names.
			return ConnectionName.GetHashCode();
		}

		public override string ToString()
		{
			Option<MultiHopLocation> transitLocation = TransitLocation;
			if (transitLocation.HasValue)
			{
				transitLocation = TransitLocation;
				return $"{transitLocation.Value.Country} to {Country}";
			}
			if (IsStatic)
			{
				try
				{
					// Takes the first run of digits in ConnectionName, so "de05" gives " #5"
					// because the leading zero is dropped. With no digits the empty match makes
					// int.Parse throw, which is caught, and the switch below is used.
					string value = " #" + $"{int.Parse(IndexRegex().Match(ConnectionName).Value, System.Globalization.CultureInfo.InvariantCulture)}";
					// The value already starts with a space, so the result holds two spaces, e.g.
					// "Germany Berlin  #5".
					return $"{Country} {Name} {value}";
				}
				catch (System.Exception)
				{
				}
			}
			// Optimal entries get fixed labels. Otherwise the country alone is shown when it is
			// unique, else "Country Name".
			return OptimalType switch
			{
				OptimalLocationType.Fastest => "Fastest server",
				OptimalLocationType.Nearest => "Nearest country",
				_ => IsCountryUnique ? (Country ?? "") : (Country + " " + Name),
			};
		}

		/// <summary>
		/// The base type is always resolved, so it returns itself; subclasses may override this.
		/// </summary>
		public virtual Location UnResolveLocation()
		{
			return this;
		}

		public virtual void SaveAsLastUsedLocation(UserSettings settings)
		{
			// Only multi-hop locations are reset, and this depends on them being DoubleLocation
			// instances.
			Location locationToSave = ((Type != LocationType.MultiHop) ? this : ResetOptimalMultiHopLocation());
			settings.LastLocation = locationToSave;
			settings.RecentLocations = GetNewRecentLocations(settings, locationToSave);
		}

		/// <summary>
		/// Returns a copy with IsFavorite flipped, keeping the DoubleLocation or GeneralLocation
		/// subtype. The plain fallback drops IsRecent, ResolvedIp and DedicatedIpId.
		/// </summary>
		public Location ToFavorite()
		{
			if (TransitLocation.HasValue)
			{
				System.Guid id = Id;
				string name = Name;
				string connectionName = ConnectionName;
				List<string> connectionIps = ConnectionIps;
				string code = Code;
				string country = Country;
				bool isCountryUnique = IsCountryUnique;
				string region = Region;
				int load = Load;
				Option<MultiHopLocation> transitLocation = TransitLocation;
				string wireguardPublicKey = WireguardPublicKey;
				System.Guid exitLocationId = ExitLocationId;
				return new DoubleLocation(id, name, connectionName, connectionIps, code, country, isCountryUnique, region, load, transitLocation.Value, wireguardPublicKey, exitLocationId, isFavorite: !IsFavorite);
			}
			if ((Type == LocationType.Generic || Type == LocationType.Static) && this is GeneralLocation generalLocation)
			{
				return new GeneralLocation(generalLocation, !IsFavorite, generalLocation.IsExpanded, generalLocation.IsCity);
			}
			return new Location(Id, Name, ConnectionName, ConnectionIps, Code, Country, Region, Load, IsCountryUnique, Tags, Type, IsStatic, WireguardPublicKey, ExitLocationId, false, !IsFavorite, "", Latency);
		}

		public string GetSdnUnit()
		{
			// Multi-hop only: returns the first dot-separated part of ConnectionName, e.g.
			// "abc.def" gives "abc". Without a transit the result is an empty string.
			return TransitLocation.Map((MultiHopLocation _) => ConnectionName.Split('.').FirstOrDefault() ?? string.Empty).GetValueOrDefault(string.Empty);
		}

		public DoubleLocation ResetOptimalMultiHopLocation()
		{
			// Throws InvalidCastException when this is not a DoubleLocation, and expects
			// TransitLocation to hold a value.
			DoubleLocation doubleLocation = (DoubleLocation)this;
			if (doubleLocation.TransitLocation.Value.IsOptimal)
			{
				// Replaces an optimal transit with a fresh OptimalLocation of the same
				// OptimalType.
				return new DoubleLocation(doubleLocation, new OptimalLocation(doubleLocation.TransitLocation.Value.OptimalType));
			}
			return doubleLocation;
		}

		protected static List<Location> GetNewRecentLocations(UserSettings settings, Location locationToSave)
		{
			List<Location>? obj = new List<Location> { locationToSave };
			obj.AddRange(settings.RecentLocations);
			// DistinctBy keeps the first occurrence, so the new entry wins and moves to the front.
			// Recent [A,B,C] plus saving B gives [B,A,C]; saving D gives [D,A,B].
			return obj.DistinctBy((Location x) => x.Id).Take(MaxListSize).ToList();
		}

		private bool IsDedicatedIpWithEqualIp(Location newLocation)
		{
			if (ConnectionIps.Any() && newLocation.ConnectionIps.Any())
			{
				return ConnectionIps.First() == newLocation.ConnectionIps.First();
			}
			// When either list is empty the IPs are not compared, so equality rests on the other
			// fields.
			return true;
		}

		/// <summary>
		/// Matches the first run of one or more digits.
		/// </summary>
		[GeneratedRegex("\\d+")]
		private static partial Regex IndexRegex();
	}
}
