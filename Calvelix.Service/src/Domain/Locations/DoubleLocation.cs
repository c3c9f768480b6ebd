/*
 * Models a two-hop location: the exit's own details are kept through the base Location, and an
 * entry (transit) location is held beside them. One constructor stores both directly, two others
 * build the same data from an existing location or from a separate entry and exit, and one swaps
 * the entry for an optimal one while keeping the rest. Equality and hashing here go by Id alone,
 * unlike the base class.
 */
using System;
using System.Collections.Generic;
using Calvelix.Domain.Functional;
using Calvelix.Messages.Models;
using Calvelix.Utilities;

namespace Calvelix.Domain.Locations
{
    public class DoubleLocation : Location
    {
        /// <summary>
        /// Tags are passed as a fresh empty list, so IsVirtual, IsPhysical and IsP2P are false.
        /// Type is fixed to MultiHop, IsStatic to false, latency to 0 and DedicatedIpId to null.
        /// </summary>
        public DoubleLocation(
            Guid id,
            string name,
            string connectionName,
            List<string> connectionIps,
            string code,
            string country,
            bool isCountryUnique,
            string region,
            int load,
            MultiHopLocation transitLocation,
            string wireguardPublicKey,
            Guid exitLocationId,
            bool isRecent = false,
            bool isFavorite = false,
            string resolvedIp = "")

            : base(
                 id,
                 name,
                 connectionName,
                 connectionIps,
                 code,
                 country,
                 region,
                 load,
                 isCountryUnique,
                 new List<string>(),
                 LocationType.MultiHop,
                 false,
                 wireguardPublicKey,
                 exitLocationId,
                 isRecent,
                 isFavorite,
                 resolvedIp)
        {
            // Every constructor sets the entry location, and ToString reads
            // TransitLocation.Value relying on that.
            Guard.NotNull(transitLocation, "transitLocation");

            _transitLocation = transitLocation;
        }

        /// <summary>
        /// Keeps the source's Id and ExitLocationId and reads location.TransitLocation.Value, so
        /// the source must already carry a transit location. Tags and latency are not carried over.
        /// </summary>
        public DoubleLocation(Location location, string resolvedIp) : this(location.Id,location.Name, location.ConnectionName, location.ConnectionIps, location.Code, location.Country, location.IsCountryUnique, location.Region, location.Load, location.TransitLocation.Value, location.WireguardPublicKey, location.ExitLocationId, location.IsRecent, location.IsFavorite, resolvedIp)
        {
        }

        /// <summary>
        /// Name, connection data, key and resolved IP come from the exit, exitLocation.Id becomes
        /// ExitLocationId, and the given id becomes this location's own Id.
        /// </summary>
        public DoubleLocation(
            Guid id,
            MultiHopLocation entryLocation,
            Location exitLocation,
            bool isRecent,
            bool isFavorite)
            :this(
                id,
                exitLocation.Name,
                exitLocation.ConnectionName,
                exitLocation.ConnectionIps,
                exitLocation.Code,
                exitLocation.Country,
                exitLocation.IsCountryUnique,
                exitLocation.Region, 
                exitLocation.Load,
                entryLocation,
                exitLocation.WireguardPublicKey,
                exitLocation.Id,
                isRecent,
                isFavorite,
                exitLocation.ResolvedIp)
        {
           
        }

        /// <summary>
        /// Calls the base constructor directly, so the copied Tags, IsStatic and Latency are kept.
        /// Only the entry is replaced, which is how ResetOptimalMultiHopLocation builds its result.
        /// </summary>
        public DoubleLocation(DoubleLocation doubleLocation, OptimalLocation optimalEntryLocation) : base(
            doubleLocation.Id,
            doubleLocation.Name, 
            doubleLocation.ConnectionName, 
            doubleLocation.ConnectionIps,
            doubleLocation.Code, 
            doubleLocation.Country, 
            doubleLocation.Region, 
            doubleLocation.Load, 
            doubleLocation.IsCountryUnique, 
            doubleLocation.Tags, 
            doubleLocation.Type, 
            doubleLocation.IsStatic, 
            doubleLocation.WireguardPublicKey,
            doubleLocation.ExitLocationId,
            doubleLocation.IsRecent,
            doubleLocation.IsFavorite,
            doubleLocation.ResolvedIp,
            doubleLocation.Latency,
            null)
        {
            // The entry's ConnectionIps are copied into a new list. Every other value is taken
            // from optimalEntryLocation, including its optimal flag, type and code.
            _transitLocation = new MultiHopLocation(optimalEntryLocation.Id, optimalEntryLocation.Name, optimalEntryLocation.Code, optimalEntryLocation.Country, optimalEntryLocation.ConnectionName, optimalEntryLocation.IsCountryUnique, new List<string>(optimalEntryLocation.ConnectionIps), optimalEntryLocation.IsOptimal, optimalEntryLocation.OptimalType, optimalEntryLocation.OptimalCode, optimalEntryLocation.WireguardPublicKey);   
        }

        /// <summary>
        /// Shadows the base class's own field, which always stays None, so the TransitLocation
        /// override below must read this one.
        /// </summary>
        private readonly Option<MultiHopLocation> _transitLocation;
        public override Option<MultiHopLocation> TransitLocation => _transitLocation;

        public override LocationType Type => LocationType.MultiHop;

        /// <summary>
        /// Uses Id alone, so it stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Two DoubleLocations with the same Id are equal even if their entries differ, and a plain
        /// Location is never equal to one.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DoubleLocation location)
            {
                return Id.Equals(location.Id);
            }

            return false;
        }
    }
}
