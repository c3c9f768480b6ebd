/*
 * Models a location reached through two hops: an exit location whose connection data goes to the
 * base Location, plus a transit entry hop held in its own field. Every constructor ends with a
 * transit value, and Type is forced to MultiHop, so base code that checks TransitLocation or Type
 * treats it as a double hop. Equality and hashing use only Id, unlike the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Domain.Functional;
using Calvelix.Utilities;

namespace Calvelix.Domain.Locations
{
    public class DoubleLocation : Location
    {
        private readonly Option<MultiHopLocation> _transitLocation;

        /// <summary>
        /// Passes an empty tag list, MultiHop type and non-static to the base, so IsVirtual,
        /// IsPhysical and IsP2P all come out false and latency stays 0.
        /// </summary>
        public DoubleLocation(Guid id, string name, string connectionName, List<string> connectionIps, string code, string country,
            bool isCountryUnique, string region, int load, MultiHopLocation transitLocation, string wireguardPublicKey, Guid exitLocationId, bool isRecent = false, bool isFavorite = false, string resolvedIp = "")
            : base(id, name, connectionName, connectionIps, code, country, region, load, isCountryUnique, new List<string>(), LocationType.MultiHop, false, wireguardPublicKey, exitLocationId, isRecent, isFavorite, resolvedIp)
        {
            Guard.NotNull(transitLocation , nameof(transitLocation));
            _transitLocation = transitLocation;
        }

        /// <summary>
        /// Reads TransitLocation.Value, so the source must already carry a transit hop; going
        /// through the first constructor, its tags, latency and dedicated IP id are not carried
        /// over.
        /// </summary>
        public DoubleLocation(Location location, string resolvedIp)
        : this(location.Id, location.Name, location.ConnectionName, location.ConnectionIps, location.Code, location.Country, location.IsCountryUnique, location.Region, location.Load, location.TransitLocation.Value, location.WireguardPublicKey, location.ExitLocationId,
              location.IsRecent, location.IsFavorite, resolvedIp)
        {
       
        }

        /// <summary>
        /// Naming, connection data and key come from the exit location, while ExitLocationId
        /// records exitLocation.Id and Id is the caller's value.
        /// </summary>
        public DoubleLocation(Guid id, MultiHopLocation entryLocation, Location exitLocation, bool isRecent, bool isFavorite)
             : this(id, exitLocation.Name, exitLocation.ConnectionName, exitLocation.ConnectionIps, exitLocation.Code, exitLocation.Country,
                 exitLocation.IsCountryUnique, exitLocation.Region, exitLocation.Load, entryLocation, exitLocation.WireguardPublicKey, exitLocation.Id, isRecent, isFavorite, exitLocation.ResolvedIp)
        {
        }

        /// <summary>
        /// Unlike the other constructors, keeps the source's tags, type, static flag and latency,
        /// and replaces only the transit hop with one built from the optimal entry.
        /// </summary>
        public DoubleLocation(DoubleLocation doubleLocation, OptimalLocation optimalEntryLocation)
            : base(doubleLocation.Id, doubleLocation.Name, doubleLocation.ConnectionName, doubleLocation.ConnectionIps, doubleLocation.Code, doubleLocation.Country, doubleLocation.Region, doubleLocation.Load, doubleLocation.IsCountryUnique, doubleLocation.Tags, doubleLocation.Type, doubleLocation.IsStatic, doubleLocation.WireguardPublicKey,
                doubleLocation.ExitLocationId, doubleLocation.IsRecent, doubleLocation.IsFavorite, doubleLocation.ResolvedIp, doubleLocation.Latency)
        {
            _transitLocation = new MultiHopLocation(optimalEntryLocation.Id, optimalEntryLocation.Name, optimalEntryLocation.Code, optimalEntryLocation.Country, optimalEntryLocation.ConnectionName,
                optimalEntryLocation.IsCountryUnique, optimalEntryLocation.ConnectionIps.ToList(), optimalEntryLocation.IsOptimal, optimalEntryLocation.OptimalType, optimalEntryLocation.OptimalCode, optimalEntryLocation.WireguardPublicKey);
        }

        public override Option<MultiHopLocation> TransitLocation => _transitLocation;

        public override LocationType Type => LocationType.MultiHop;

        public override int GetHashCode() => Id.GetHashCode();

        /// <summary>
        /// Two double locations with the same Id are equal even if their transit hops or connection
        /// data differ.
        /// </summary>
        public override bool Equals(object obj) => (obj is DoubleLocation location) && Id.Equals(location.Id);
    }
}
