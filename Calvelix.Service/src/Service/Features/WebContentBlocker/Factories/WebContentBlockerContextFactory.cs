/*
 * Builds the context objects that the web content blocker workflows consume, with one factory
 * method per scenario: enable, disable, VPN connect and disconnect, settings change, network
 * change and cleanup. Each method collects network adapter configurations from the adapter
 * service, or persisted ones from the repository for shutdown cleanup, and usually a DNS listener
 * IPv4 endpoint, then fills a context object with them. Enable and disable ask the adapter service
 * for an available endpoint. The reconfiguration methods instead read the endpoint stored in the
 * persisted DNS filter settings, so they throw unless those settings were saved earlier. No state
 * is kept between calls beyond the injected services.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Extensions;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

namespace Calvelix.Service.Features.WebContentBlocker.Factories
{
    public class WebContentBlockerContextFactory : IWebContentBlockerContextFactory
    {
        private readonly INetworkAdapterService _networkAdapterService;
        private readonly IWebContentBlockerRepository _webContentBlockerRepository;
        private readonly INetworkAdapterConfigurationRepository _networkAdapterConfigurationRepository;

        public WebContentBlockerContextFactory(
            INetworkAdapterService networkAdapterService,
            IWebContentBlockerRepository webContentBlockerRepository,
            INetworkAdapterConfigurationRepository networkAdapterConfigurationRepository)
        {
            _networkAdapterService = networkAdapterService;
            _networkAdapterConfigurationRepository = networkAdapterConfigurationRepository;
            _webContentBlockerRepository = webContentBlockerRepository;
        }

        public ApplySettingsContext CreateContextToEnable(
            WebContentBlockerSettings settings,
            VpnConnectionState state,
            string code = "")
        {
            // Throws InvalidOperationException when the service has no endpoint, so no enable
            // context is ever built without a listener address.
            var listenerEndp4 = GetAvailableEndpointForListener();
            // Adapter types are derived from the VPN connection state, and an empty result throws
            // before any adapter is queried.
            var affectedNetworkAdapterTypes = GetAffectedNetworkAdapterType(state);
            // Only the primary configurations of those types are selected for update, whereas
            // disable takes every configuration of the types.
            var networkAdapterConfigurations = _networkAdapterService.GetPrimaryNetworkAdapterConfigurations(
                affectedNetworkAdapterTypes);

            var context = new ApplySettingsContext
            {
                Settings = settings,
                NetworkAdaptersToUpdate = networkAdapterConfigurations,
                ListenerEndpointIpv4 = listenerEndp4,
                Allowlist = [listenerEndp4.IpAddress],
                Code = code,
                NetworkAdaptersToSynchronize = new List<NetworkAdapterConfiguration>(),
            };

            return context;
        }

        public Task<DisableSettingsContext> CreateContextToDisable(
            WebContentBlockerSettings settings,
            VpnConnectionState state,
            string code = "")
        {
            // Disable uses the same state-to-type mapping, but restores all configurations of
            // those types, not just the primary ones.
            var affectedNetworkAdapterTypes = GetAffectedNetworkAdapterType(state);
            var networkAdapterConfigurations = _networkAdapterService.GetNetworkAdapterConfigurations(
                affectedNetworkAdapterTypes);

            // An endpoint is still resolved when disabling, and this throws if the service returns
            // null.
            var listenerEndpointIpv4 = GetAvailableEndpointForListener();

            var context = new DisableSettingsContext
            {
                Settings = settings,
                NetworkAdaptersToRestore = networkAdapterConfigurations,
                ListenerEndpointIpv4 = listenerEndpointIpv4,
                Allowlist = [],
                Code = code,
                NetworkAdaptersToSynchronize = new List<NetworkAdapterConfiguration>(),
            };

            // Nothing here is awaited, so the context is wrapped in an already completed task.
            return Task.FromResult(context);
        }

        public async Task<ReconfigureForConnectedVpnContext>
            CreateContextToReconfigureForConnectedVpn(WebContentBlockerSettings settings, VpnProtocol protocol)
        {
            // Taken from the persisted DNS filter settings rather than from a fresh lookup, and
            // throws when no settings are stored.
            var listenerEndpointIpv4 = await GetListenerEndpointFromDnsFilterSettings();

            // OpenVpnUdp and OpenVpnTcp both map to the OpenVPN adapter, and any other protocol
            // throws ArgumentOutOfRangeException before any adapter is queried.
            var networkAdapterTypeToRestore =
                GetNetworkAdapterTypeByProtocol(protocol);

            var networkAdapterConfigurationsToRestore =
                _networkAdapterService.GetNetworkAdapterConfigurations(networkAdapterTypeToRestore);

            var networkAdapterConfigurationsToUpdate
                = _networkAdapterService.GetPrimaryNetworkAdapterConfigurations(
                    [NetworkAdapterTypes.DefaultGatewayAdapter]);

            var context = new ReconfigureForConnectedVpnContext
            {
                Allowlist = [listenerEndpointIpv4.IpAddress],
                NetworkAdaptersToUpdate = networkAdapterConfigurationsToRestore,
                ListenerEndpointIpv4 = listenerEndpointIpv4,
            };

            return context;
        }

        public ReconfigureSettingsContext
            CreateContextToReconfigure(WebContentBlockerSettings settings, string code = "")
        {
            // Carries only the settings and code, with no adapter or endpoint lookup, so this
            // method does none of the throwing checks the others do.
            return new ReconfigureSettingsContext()
            {
                Settings = settings,
                Code = code,
            };
        }

        public CleanUpContext CreateCleanUpContext()
        {
            // Enum.GetValues returns every defined NetworkAdapterTypes value, so cleanup targets
            // configurations of all adapter types.
            var affectedNetworkAdapterTypes = Enum.GetValues<NetworkAdapterTypes>().ToList();

            var networkAdapterConfigurations = _networkAdapterService.GetNetworkAdapterConfigurations(
                affectedNetworkAdapterTypes);

            return new CleanUpContext
            {
                NetworkAdaptersToRestore = networkAdapterConfigurations,
            };
        }

        public async Task<CleanUpOnShutdownContext> CreateCleanUpOnShutdownContext()
        {
            // Shutdown cleanup works from configurations saved in the repository rather than from
            // live adapter state.
            var persistedNetworkAdapterConfigurations = await _networkAdapterConfigurationRepository
                .GetNetworkAdapterConfigurations();

            var affectedNetworkAdapterConfigurations = persistedNetworkAdapterConfigurations
                .Select(a => NetworkAdapterConfigurationMapper.MapToModel(a));

            return new CleanUpOnShutdownContext
            {
                NetworkAdaptersToRestore = affectedNetworkAdapterConfigurations.ToList(),
            };
        }

        public async Task<ReconfigureForDisconnectedVpnContext>
            CreateContextToReconfigureForDisconnectedVpn(WebContentBlockerSettings settings, VpnProtocol protocol)
        {
            // An unknown protocol yields an empty type list here instead of throwing, unlike
            // GetNetworkAdapterTypeByProtocol.
            var networkAdapterTypesByProtocol = GetNetworkAdapterTypeForDisconnectedState(protocol);
            var networkAdapterConfigurations = _networkAdapterService
                .GetNetworkAdapterConfigurations(networkAdapterTypesByProtocol);

            var networkAdapterConfigurationsToUpdate = _networkAdapterService
                .GetPrimaryNetworkAdapterConfigurations(
                    [NetworkAdapterTypes.DefaultGatewayAdapter]);

            // Throws if the DNS filter settings were never persisted, after the adapter lookups
            // above have already run.
            var listenerEndpointIpv4 = await GetListenerEndpointFromDnsFilterSettings();

            return new ReconfigureForDisconnectedVpnContext
            {
                NetworkAdaptersToRestore = networkAdapterConfigurations,
                NetworkAdaptersToUpdate = networkAdapterConfigurationsToUpdate,
                ListenerEndpointIpv4 = listenerEndpointIpv4,
                NetworkAdapterToUpdateProfiles = networkAdapterConfigurationsToUpdate.FirstOrDefault(),
            };
        }

        public async Task<ReconfigureForNetworkChangesContext>
            CreateContextToReconfigureForNetworkChanges(Guid modifiedNetworkInterfaceId)
        {
            var listenerEndpointIpv4 = await GetListenerEndpointFromDnsFilterSettings();

            // The lookup is limited to the default gateway adapter type for the changed interface
            // id.
            var modifiedNetworkAdapter = _networkAdapterService.GetNetworkAdapterConfiguration(
                networkInterfaceId: modifiedNetworkInterfaceId,
                networkAdapterType: NetworkAdapterTypes.DefaultGatewayAdapter);

            return new ReconfigureForNetworkChangesContext
            {
                ListenerEndpointIpv4 = listenerEndpointIpv4,
                NetworkAdapterToUpdateProfiles = modifiedNetworkAdapter,
            };
        }

        /// <summary>
        /// Maps a protocol to a list of adapter types, for example OpenVpnTcp gives
        /// [CalvelixOpenVpnAdapter] and WireGuard gives [CalvelixWireguardAdapter].
        /// </summary>
        private static List<NetworkAdapterTypes> GetNetworkAdapterTypeForDisconnectedState(VpnProtocol protocol)
        {
            return protocol switch
            {
                VpnProtocol.OpenVpnUdp or VpnProtocol.OpenVpnTcp =>
                [
                    NetworkAdapterTypes.CalvelixOpenVpnAdapter,
                ],

                VpnProtocol.WireGuard =>
                [
                    NetworkAdapterTypes.CalvelixWireguardAdapter,
                ],

                _ => [],
            };
        }

        /// <summary>
        /// Wraps the state extension so that callers never receive an empty list; an empty result
        /// becomes InvalidOperationException instead.
        /// </summary>
        private static List<NetworkAdapterTypes> GetAffectedNetworkAdapterType(VpnConnectionState state)
        {
            var networkAdapterTypes = state.ToAffectedNetworkAdapterTypes();

            if (!networkAdapterTypes.Any())
            {
                throw new InvalidOperationException("Can't get affected network adapter types.");
            }

            return networkAdapterTypes;
        }

        private IpEndpoint GetAvailableEndpointForListener()
        {
            // A null result means no endpoint is available and is turned into an exception below.
            var endpoint = _networkAdapterService.GetDnsListenerIpEndpoint();

            if (endpoint != null)
            {
                return endpoint;
            }

            throw new InvalidOperationException("Can't get available endpoint for listener.");
        }

        private async Task<DnsFilterSettings> GetDnsFilterSettings()
        {
            // The null-coalescing throw turns a missing repository record into
            // InvalidOperationException before any mapping is attempted.
            var persistedDnsSettings = await _webContentBlockerRepository.GetDnsFilterSettings() ??
                throw new InvalidOperationException("Can't get DNS filter settings from the database.");

            // Converts the persisted record to the model that exposes ListenerEndpointIpv4.
            var dnsSettings = DnsFilterSettingsMapper.MapToModel(persistedDnsSettings);

            return dnsSettings;
        }

        private async Task<IpEndpoint> GetListenerEndpointFromDnsFilterSettings()
        {
            var settings = await GetDnsFilterSettings();
            var listenerEndpointIpv4 = settings.ListenerEndpointIpv4;

            return listenerEndpointIpv4;
        }

        /// <summary>
        /// Single-type counterpart of GetNetworkAdapterTypeForDisconnectedState that throws on
        /// unknown protocols instead of returning nothing.
        /// </summary>
        private static NetworkAdapterTypes GetNetworkAdapterTypeByProtocol(VpnProtocol protocol)
        {
            return protocol switch
            {
                VpnProtocol.OpenVpnUdp or VpnProtocol.OpenVpnTcp
                    => NetworkAdapterTypes.CalvelixOpenVpnAdapter,
                VpnProtocol.WireGuard => NetworkAdapterTypes.CalvelixWireguardAdapter,
                _ => throw new ArgumentOutOfRangeException(nameof(protocol), protocol, null),
            };
        }
    }
}
