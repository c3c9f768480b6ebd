/*
 * Converts service-contract VPN models into domain types. The state mapping narrows the contract's
 * many stages to four domain states. The connection mapping builds state-changed event arguments
 * by calling the state and location mappings. The location mapping picks one of three domain
 * location kinds or None, and hands transit hops to a private helper. Enum fields other than state
 * are converted by numeric cast, so those contract and domain enums must keep matching underlying
 * values.
 */
using System;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.ServiceContracts.VPN.Models;
using Location = Calvelix.Domain.Locations.Location;

namespace Calvelix.Infrastructure.VPN
{
    public static class VpnMapper
    {
        /// <summary>
        /// Connected, Disconnected, Disconnecting and Connecting keep their meaning, and every
        /// other listed stage, for example Handshaking or Pinging, becomes Connecting. A contract
        /// value without an arm throws ArgumentOutOfRangeException, so any new contract state needs
        /// an arm here before it can reach this method.
        /// </summary>
        public static Domain.VPN.VpnState Map(Calvelix.ServiceContracts.VPN.Models.VpnState state)
        {
            return state switch
            {
                Calvelix.ServiceContracts.VPN.Models.VpnState.Connected => Calvelix.Domain.VPN.VpnState.Connected,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Disconnected => Calvelix.Domain.VPN.VpnState.Disconnected,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Disconnecting => Calvelix.Domain.VPN.VpnState.Disconnecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Connecting => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Settingup => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Preparing => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Starting => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.MeshnetEnabled => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Restarting => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Handshaking => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.MeshnetDisabled => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.MeshnetEnabledDoubleHop => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Routes => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Route => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.MeshnetDisabledDoubleHop => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Coigy => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.SetupDoubleHop => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Wireguard => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Pinging => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Ping => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Configurating => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Connector => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.HttpCheckConnection => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.CheckExternalServer => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Location => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.VerifyingProfile => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.FileInUse => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Resolve => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Nprouteadd => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.SetupInternalService => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Profile => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.Killswitch => Calvelix.Domain.VPN.VpnState.Connecting,
                Calvelix.ServiceContracts.VPN.Models.VpnState.NetworkExtension => Calvelix.Domain.VPN.VpnState.Connecting,
                _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
            };
        }

        /// <summary>
        /// Returns null for a null connection instead of throwing. Otherwise the state goes through
        /// the state mapping and can throw there, and the location becomes None when the contract
        /// location is null. The remaining six constructor arguments are fixed values that this
        /// mapping never takes from the connection.
        /// </summary>
        public static VpnStateChangedEventArgs? Map(VpnConnection args)
        {
            if (args == null)
            {
                return null;
            }

            return new VpnStateChangedEventArgs(
                Map(args.State),
                (Domain.VPN.VpnProtocol)args.Protocol,
                Map(args.Location),
                false,
                null,
                null,
                false,
                ConnectionReason.Regular,
                false);
        }

        /// <summary>
        /// Case order decides the kind. A location with IsOptimal true becomes OptimalLocation even
        /// when it has a transit location. Only a non-optimal one with TransitLocation set becomes
        /// DoubleLocation. Any other non-null one becomes a plain Location, and null yields None.
        /// </summary>
        public static Option<Location> Map(ServiceContracts.VPN.Models.Location? l)
        {
            switch (l)
            {
                case { IsOptimal: true }:
                    // The property pattern only matches a non-null object, so l can be
                    // dereferenced here. The three constructors take IsCountryUnique and Region in
                    // different positions, so match each signature when editing.
                    return new OptimalLocation(l.Id, l.Name, l.ConnectionName, l.ConnectionIps, l.Code, l.Country,
                        l.Region, l.Load, l.IsCountryUnique, true, l.Tags, (Domain.Locations.LocationType)l.Type,
                        (Domain.Locations.OptimalLocationType)l.OptimalType, l.WireguardPublicKey);
                // The guard ensures the private transit mapping, which has no null check, is never
                // handed null.
                case not null when l.TransitLocation != null:
                    return new DoubleLocation(
                        l.Id, l.Name, l.ConnectionName, l.ConnectionIps, l.Code, l.Country, l.IsCountryUnique, l.Region, l.Load, Map(l.TransitLocation), l.WireguardPublicKey, l.ExitLocationId);
                case not null:
                    return new Location(l.Id, l.Name, l.ConnectionName, l.ConnectionIps, l.Code, l.Country, l.Region,
                        l.Load, l.IsCountryUnique, l.Tags, (Domain.Locations.LocationType)l.Type, l.IsStatic, l.WireguardPublicKey, ipAddress: l.IpAddress);
                default:
                    return Option<Location>.None;
            }
        }

        /// <summary>
        /// Copies fields one to one and casts OptimalType by number. It dereferences nj without a
        /// check and relies on its only caller to pass a non-null value.
        /// </summary>
        private static Domain.Locations.MultiHopLocation Map(ServiceContracts.VPN.Models.MultiHopLocation nj)
        {
            return new Domain.Locations.MultiHopLocation(nj.Id, nj.Name, nj.Code, nj.Country, nj.ConnectionName, nj.IsCountryUnique,
                nj.ConnectionIps, nj.IsOptimal, (Domain.Locations.OptimalLocationType)nj.OptimalType, nj.OptimalCode, nj.WireguardPublicKey);
        }
    }
}
