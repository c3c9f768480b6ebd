/*
 * Connects this app's OpenVPN connection interface to a remote hub proxy. Connect and Disconnect
 * build an OpenVpnEntry and invoke the hub. Hub messages received as Caliburn.Micro handlers come
 * back out as the VpnStateChanged, VpnErrorOccurred and VpnStatePercentageChanged events. Connect
 * for a catalogue Location first picks a host: a raw IP, a DoH lookup, a DNS lookup or the bare
 * name, depending on app state. It then picks a port from the location type, protocol and attempt
 * number. Two mutable fields carry state between calls: _currentProtocol, set by Connect and read
 * when errors arrive, and _useAlternativeDomains, set by AppStateChanged messages and read when
 * choosing ports.
 */
using Caliburn.Micro;
using Microsoft.AppCenter.Crashes;
using Calvelix.API.DnsResolving;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Hubs;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Properties;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN;
using Calvelix.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.VPN
{
    public sealed class OpenVpnConnectionHubClient : IOpenVpnConnection, IHandle<OpenVpnStateChanged>, IHandle<OpenVpnErrorOccurredArgs>, IHandle<AppStateChanged>
    {
        private readonly IAnalyticsController _analyticsController;
        private readonly AppState _appState;
        private readonly IDnsResolver _dnsResolver;
        private readonly IDohResolver _dohResolver;
        private readonly IVpnHubConnection _vpnHubConnection;
        /// <summary>
        /// Set at the start of either Connect overload and stamped onto every error event, so an
        /// error arriving before any Connect reports the enum's default value.
        /// </summary>
        private VpnProtocol _currentProtocol;
        /// <summary>
        /// Mirrors IsAllOpenVpnPortAlternativesBlocked from the latest AppStateChanged. While true,
        /// dedicated-IP attempts 1 and 2 no longer get ports 443 and 80.
        /// </summary>
        private bool _useAlternativeDomains;

        public OpenVpnConnectionHubClient(IVpnHubConnection vpnHubConnection, IDnsResolver dnsResolver, AppState appState, IAnalyticsController analyticsController, IDohResolver dohResolver)
        {
            _vpnHubConnection = vpnHubConnection;
            _dnsResolver = dnsResolver;
            _appState = appState;
            _analyticsController = analyticsController;
            _dohResolver = dohResolver;
        }

        public Task HandleAsync(OpenVpnErrorOccurredArgs message, CancellationToken cancellationToken)
        {
            // Every hub error is reported as VpnError.OpenVpnServiceCommunicationError, with the
            // hub's own error type passed along as an int code.
            VpnErrorOccurred?.Invoke(this, CreateErrorArgs(message));
            return Task.CompletedTask;
        }

        public Task HandleAsync(OpenVpnStateChanged message, CancellationToken cancellationToken)
        {
            // Only None, Connected, Default and Epsilon are sent to analytics. Forget lets the
            // handler return without awaiting the analytics call.
            if (IsAnyOfVpnStates(message.State))
            {
                _analyticsController.TriggerNonInteractiveEvent(AnalyticEvents.ConnectionFormed, $"{message.State} with location {message.Location?.ConnectionName}").Forget();
            }

            var args = new OpenVpnConnectionStateChanged(message.Location, message.State, message.Protocol);
            // The percentage event is raised before the state event, so a subscriber to both sees
            // progress first.
            VpnStatePercentageChanged?.Invoke(this, GetPercentageCompleted(args.State));
            VpnStateChanged?.Invoke(this, VpnMapper.Map(args));
            return Task.CompletedTask;
        }

        public Task HandleAsync(AppStateChanged message, CancellationToken cancellationToken)
        {
            _useAlternativeDomains = message.State.IsAllOpenVpnPortAlternativesBlocked;
            return Task.CompletedTask;
        }

        public event EventHandler<VpnStateChangedEventArgs> VpnStateChanged;
        public event EventHandler<VpnErrorOccuredEventArgs> VpnErrorOccurred;
        public event EventHandler<int> VpnStatePercentageChanged;

        public async Task Connect(Location location, ServiceCredentials serviceCredentials, List<System.Net.IPAddress> dnsHosts, VpnProtocol vpnProtocol, int attempt)
        {
            _currentProtocol = vpnProtocol;

            // Host lookup never throws DomainException; on that failure it falls back to the
            // unresolved connection name.
            var hostName = await GetServerHostName(location);

            // Throws ArgumentException for any protocol other than OpenVpn or OpenVpnTcp, after
            // host resolution has already run.
            var entry = CreateOpenVpnEntry(location, vpnProtocol, serviceCredentials, hostName, dnsHosts, attempt);

            // The protocol is sent twice: as the "tcp"/"udp" string inside the entry and as the
            // enum's integer value.
            await _vpnHubConnection.OpenVpnConnectionHub.Invoke(api => api.Connect(entry, (int)vpnProtocol));
        }

        public async Task Connect(ManualLocation location)
        {
            _currentProtocol = location.Protocol;

            // Manual locations skip all host resolution; the user-supplied host is sent as given.
            var entry = CreateManualOpenVpnEntry(location);

            await _vpnHubConnection.OpenVpnConnectionHub.Invoke(api => api.Connect(entry, (int)location.Protocol));
        }

        public async Task Disconnect()
        {
            await _vpnHubConnection.OpenVpnConnectionHub.Invoke(api => api.Disconnect());
        }

        public async Task<VpnStateChangedEventArgs> GetCurrentConnectionState()
        {
            var vpnConnection = await _vpnHubConnection.OpenVpnConnectionHub.Get(api => api.GetCurrentConnection());

            // Converts the hub's current connection into the same event-args shape that
            // VpnStateChanged subscribers receive.
            return VpnMapper.Map(vpnConnection);
        }

        private static int GetPercentageCompleted(ServiceContracts.VPN.Models.VpnState vpnState)
        {
            // Maps hub states to a progress value for the UI, for example Authenticating gives 70.
            // Any state not listed here, like Connected, yields 100.
            return vpnState switch
            {
                ServiceContracts.VPN.Models.VpnState.Connected => 100,
                ServiceContracts.VPN.Models.VpnState.None or ServiceContracts.VPN.Models.VpnState.Epsilon => 0,
                ServiceContracts.VPN.Models.VpnState.Default => 20,
                ServiceContracts.VPN.Models.VpnState.Connecting => 30,
                ServiceContracts.VPN.Models.VpnState.Reconnecting => 40,
                ServiceContracts.VPN.Models.VpnState.Authenticating => 70,
                ServiceContracts.VPN.Models.VpnState.Exiting => 95,
                _ => 100
            };
        }

        /// <summary>
        /// Checks run in this order. When restricted, the transit hop's first IP wins, then the
        /// location's first IP; if neither exists, later checks still run. With UseNoodleDomain,
        /// the name goes to the DoH resolver. A dedicated IP with addresses returns its first
        /// address. Otherwise plain DNS is used. At every step the transit hop's name is chosen
        /// over the location's own name when a transit hop exists.
        /// </summary>
        private async Task<string> GetServerHostName(Location location)
        {
            try
            {
                if (_appState.IsRestricted)
                {
                    var hasIpFromIpAddresses = location.TransitLocation.HasValue && location.TransitLocation.Value.ConnectionIps.Any();
                    if (hasIpFromIpAddresses)
                    {
                        return location.TransitLocation.Value.ConnectionIps.First();
                    }

                    if (location.ConnectionIps.Any())
                    {
                        return location.ConnectionIps.First();
                    }
                }

                if (_appState.UseNoodleDomain)
                {
                    return location.TransitLocation.HasValue
                     ? await _dohResolver.Resolve(location.TransitLocation.Value.ConnectionName, CancellationToken.None, Settings.Default.noodle_domain_hash)
                     : await _dohResolver.Resolve(location.ConnectionName, CancellationToken.None, Settings.Default.noodle_domain_hash);
                }

                if (location.Type == LocationType.DedicatedIp && location.ConnectionIps.Any())
                {
                    return location.ConnectionIps.First();
                }

                return location.TransitLocation.HasValue
                    ? await _dnsResolver.Resolve(location.TransitLocation.Value.ConnectionName, CancellationToken.None)
                    : await _dnsResolver.Resolve(location.ConnectionName, CancellationToken.None);
            }
            catch (DomainException) { }

            // Reached only when a resolver throws DomainException; other exceptions propagate. The
            // hub then receives a hostname rather than an address.
            return location.TransitLocation.HasValue
                    ? location.TransitLocation.Value.ConnectionName
                    : location.ConnectionName;
        }

        private VpnErrorOccuredEventArgs CreateErrorArgs(OpenVpnErrorOccurredArgs vpnConnection)
        {
            return new VpnErrorOccuredEventArgs(VpnError.OpenVpnServiceCommunicationError, (int)vpnConnection.Error.ErrorType, vpnConnection.Error.ErrorMsg, VpnMapper.Map(vpnConnection.State), _currentProtocol, VpnMapper.Map(vpnConnection.Location));
        }

        private OpenVpnEntry CreateOpenVpnEntry(Location location, VpnProtocol protocol,
            ServiceCredentials serviceCredentials, string host, IEnumerable<System.Net.IPAddress> dnsEntries, int attempt)
        {
            // Guards the protocol, since this path can only express TCP or UDP OpenVPN.
            if(protocol != VpnProtocol.OpenVpnTcp && protocol != VpnProtocol.OpenVpn)
            {
                throw new ArgumentException($"OpenVpnConnectionHubClient should not be called with protocol {protocol}");
            }    

            // The Tag is a contract-model copy of the location, with TransitLocation left null for
            // single-hop locations. DNS addresses are converted to strings for the hub.
            var openVpnEntry =  new OpenVpnEntry
            {
                UserName = serviceCredentials.Username,
                Password = serviceCredentials.Password,
                Host = host,
                Protocol = protocol == VpnProtocol.OpenVpnTcp ? "tcp" : "udp",
                Port = GetPortNumber(location.Type, protocol, attempt),
                Tag = new ServiceContracts.VPN.Models.Location
                {
                    ConnectionName = location.ConnectionName,
                    Code = location.Code,
                    Name = location.Name,
                    IsCountryUnique = location.IsCountryUnique,
                    IsOptimal = location.IsOptimal,
                    IsStatic = location.IsStatic,
                    OptimalType = (int)location.OptimalType,
                    ConnectionIps = location.ConnectionIps,
                    Id = location.Id,
                    WireguardPublicKey = location.WireguardPublicKey,
                    ExitLocationId = location.ExitLocationId,
                    Country = location.Country,
                    TransitLocation = location.TransitLocation.HasValue ? new ServiceContracts.VPN.Models.MultiHopLocation
                    {
                        Id = location.TransitLocation.Value.Id,
                        Code = location.TransitLocation.Value.Code,
                        Name = location.TransitLocation.Value.Name,
                        ConnectionName = location.TransitLocation.Value.ConnectionName,
                        ConnectionIps = location.TransitLocation.Value.ConnectionIps,
                        WireguardPublicKey = location.TransitLocation.Value.WireguardPublicKey,
                        Country = location.TransitLocation.Value.Country,
                        IsCountryUnique = location.TransitLocation.Value.IsCountryUnique,
                        IsOptimal = location.TransitLocation.Value.IsOptimal,
                        OptimalType = (int)location.TransitLocation.Value.OptimalType,
                        OptimalCode = location.TransitLocation.Value.OptimalCode
                    } : null
                },
                DnsHosts = dnsEntries.Select(a => a.ToString()).ToList()
            };
            
            return openVpnEntry;
        }

        /// <summary>
        /// Worked cases: DedicatedIp, attempt 1, flag false gives 443; attempt 2 gives 80; attempt
        /// 3 over UDP gives 1194. Any non-dedicated location over TCP gives 1443, and dedicated
        /// attempts 1 or 2 with the flag true also end at 1443 or 1194.
        /// </summary>
        private int GetPortNumber(LocationType locationType, VpnProtocol vpnProtocol, int attempt)
        {
            switch (locationType)
            {
                case LocationType.DedicatedIp:
                    switch (attempt)
                    {
                        case 1:
                            if (!_useAlternativeDomains)
                            {
                                return 443;
                            }
                            // Breaking here instead of returning sends the call to the protocol
                            // default port.
                            break;
                        case 2:
                            if (!_useAlternativeDomains)
                            {
                                return 80;
                            }
                            break;
                    }
                    break;
            }
            return vpnProtocol == VpnProtocol.OpenVpnTcp ? 1443 : 1194;
        }

        private static OpenVpnEntry CreateManualOpenVpnEntry(ManualLocation manualVpnEntry)
        {
            // A null manual Port becomes 0 through default. Any protocol other than OpenVpnTcp is
            // sent as "udp". Unknown placeholders and an empty IP list fill the Tag, with the host
            // doubling as ConnectionName.
            return new OpenVpnEntry
            {
                UserName = manualVpnEntry.Username,
                Password = manualVpnEntry.Password,
                Host = manualVpnEntry.Host,
                Protocol = manualVpnEntry.Protocol == VpnProtocol.OpenVpnTcp ? "tcp" : "udp",
                Port = manualVpnEntry.Port ?? default,
                Tag = new ServiceContracts.VPN.Models.Location
                {
                    Code = Resources.Unknown,
                    Name = Resources.Unknown,
                    ConnectionIps = new List<string>(),
                    ConnectionName = manualVpnEntry.Host
                }
            };
        }

        /// <summary>
        /// Decides which states trigger the ConnectionFormed analytics event in the state handler.
        /// </summary>
        private static bool IsAnyOfVpnStates(ServiceContracts.VPN.Models.VpnState vpnState)
        {
            return vpnState switch
            {
                ServiceContracts.VPN.Models.VpnState.None or ServiceContracts.VPN.Models.VpnState.Connected or ServiceContracts.VPN.Models.VpnState.Default or ServiceContracts.VPN.Models.VpnState.Epsilon => true,
                _ => false
            };
        }
    }
}
