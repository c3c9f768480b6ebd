/*
 * Converts service-contract locations into domain locations and returns None for null input. The
 * checks run in a fixed order. A location flagged optimal becomes an OptimalLocation even if it
 * has a transit location. One with a transit location becomes a DoubleLocation whatever its type.
 * A dedicated-IP location stays a plain Location, and every other location is wrapped in a
 * GeneralLocation. Transit locations go through the private overload and become MultiHopLocation.
 */
using System;
using Calvelix.Domain.Locations;
using Calvelix.Utilities.Functional;
using LocationServiceClient = Calvelix.ServiceContracts.VPN.Models.Location;
using MultiHopLocationServiceClient = Calvelix.ServiceContracts.VPN.Models.MultiHopLocation;
using Calvelix.Infrastructure.Features.VpnConnection.Mappers;

namespace Calvelix.Infrastructure.VPN
{
    public static class VpnMapper
    {
        public static Option<Location> Map(LocationServiceClient l)
        {
            if (null == l)
            {
                return Option<Location>.None;
            }

            // Only this branch passes isResolved: true. Like the other branches, it passes the
            // contract's IpAddress on.
            if (l.IsOptimal)
            {
                return new OptimalLocation(
                    l.Id,
                    l.Name,
                    l.ConnectionName,
                    l.ConnectionIps,
                    l.Code,
                    l.Country,
                    l.Region,
                    l.Load,
                    l.IsCountryUnique,
                    isResolved: true,
                    l.Tags,
                    l.Type.ToDomain(),
                    l.OptimalType.ToDomain(),
                    l.WireguardPublicKey,
                    l.IpAddress
                );
            }

            // DoubleLocation receives no Tags or Type. Because the optimal check runs first, the
            // TransitLocation of an optimal location is never mapped.
            if (null != l.TransitLocation)
            {
                return new DoubleLocation(
                    l.Id,
                    l.Name,
                    l.ConnectionName,
                    l.ConnectionIps,
                    l.Code,
                    l.Country,
                    l.IsCountryUnique,
                    l.Region,
                    l.Load,
                    Map(l.TransitLocation),
                    l.WireguardPublicKey,
                    l.ExitLocationId,
                    resolvedIp: l.IpAddress
                );
            }

            // A dedicated-IP location is returned as a bare Location, not wrapped in a
            // GeneralLocation, and keeps its DedicatedIpId and IsStatic flag.
            if (l.Type.ToDomain() == LocationType.DedicatedIp)
            {
                return new Location(
                    l.Id,
                    l.Name,
                    l.ConnectionName,
                    l.ConnectionIps,
                    l.Code,
                    l.Country,
                    l.Region,
                    l.Load,
                    l.IsCountryUnique,
                    l.Tags,
                    l.Type.ToDomain(),
                    isStatic: l.IsStatic,
                    l.WireguardPublicKey,
                    l.ExitLocationId,
                    resolvedIp: l.IpAddress,
                    dedicatedIpId: l.DedicatedIpId
                );
            }

            // Every other location is built with the same arguments as the dedicated-IP branch,
            // then wrapped in a GeneralLocation together with the contract's Name.
            return new GeneralLocation(
                new Location(
                    l.Id,
                    l.Name,
                    l.ConnectionName,
                    l.ConnectionIps,
                    l.Code,
                    l.Country,
                    l.Region,
                    l.Load,
                    l.IsCountryUnique,
                    l.Tags,
                    l.Type.ToDomain(),
                    l.IsStatic,
                    l.WireguardPublicKey,
                    l.ExitLocationId,
                    resolvedIp: l.IpAddress,
                    dedicatedIpId: l.DedicatedIpId
                ),
                l.Name,
                new()
            );
        }

        /// <summary>
        /// Maps the transit part of a double location. OptimalType is converted by a numeric enum
        /// cast, so a value lands on the matching member only where both enums share the same
        /// underlying numbers.
        /// </summary>
        private static MultiHopLocation Map(MultiHopLocationServiceClient location)
        {
            return new MultiHopLocation(
                location.Id,
                location.Name,
                location.Code,
                location.Country,
                location.ConnectionName,
                location.IsCountryUnique,
                location.ConnectionIps,
                location.IsOptimal,
                (OptimalLocationType)location.OptimalType,
                location.OptimalCode,
                location.WireguardPublicKey
            );
        }
    }
}
