/*
 * Creates the reversible workflow steps of the web content blocker, each built fresh with just the
 * injected services and options it needs. The factory holds these dependencies for its whole
 * lifetime and hands the same instances to every step it creates, so steps share the same
 * repositories and services. Each method returns its step typed as IReversibleStep of the settings
 * interface that the step takes as input. The order in which steps run is left to the callers.
 */
using MediatR;
using Calvelix.Infrastructure.Networking.DnsService.Options;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Infrastructure.Networking.WebContentBlocker;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.DataSync;
using Calvelix.Service.Features.WebContentBlocker.Options;
using Calvelix.Service.Features.WebContentBlocker.Providers;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;
using Calvelix.ServiceContracts.VPN;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Factories
{
    /// <summary>
    /// Every call constructs a new step instance, and the factory keeps no per-step state.
    /// </summary>
    public class WebContentBlockerWorkflowStepFactory : IWebContentBlockerWorkflowStepFactory
    {
        private readonly IDnsFilterService _dnsFilterService;
        private readonly INetworkAdapterService _networkAdapterService;
        private readonly IWebContentBlockerRepository _webContentBlockerRepository;
        private readonly INetworkAdapterConfigurationRepository _networkAdapterConfigurationRepository;
        private readonly IWebContentBlockerDataSynchronizer _webContentBlockerDataSynchronizer;
        private readonly IEventAggregator _eventAggregator;
        private readonly IIPv6 _ipv6;
        private readonly IWebContentBlockerDnsServerProvider _dnsServerProvider;
        private readonly IMediator _mediator;
        private readonly INetworkAdapterRestorer _networkAdapterRestorer;
        private readonly IDnsResolver _dnsResolver;
        /// <summary>
        /// Only its DnsCheckerAddresses value is used, and only when building the DNS resolution
        /// check step.
        /// </summary>
        private readonly WebContentBlockerOptions _wcbOptions;
        /// <summary>
        /// Passed to both the start and the stop listener steps.
        /// </summary>
        private readonly DnsFilterOptions _dnsFilterOptions;
        /// <summary>
        /// Used only by the DNS resolution check step.
        /// </summary>
        private readonly DnsResolveOptions _dnsResolverOptions;

        public WebContentBlockerWorkflowStepFactory(
            IDnsFilterService dnsFilterService,
            INetworkAdapterService networkAdapterService,
            IWebContentBlockerRepository webContentBlockerRepository,
            IWebContentBlockerDataSynchronizer webContentBlockerDataSynchronizer,
            IEventAggregator eventAggregator,
            IIPv6 ipv6,
            IMediator mediator,
            IWebContentBlockerDnsServerProvider dnsServerProvider,
            INetworkAdapterRestorer networkAdapterRestorer,
            IDnsResolver dnsResolver,
            INetworkAdapterConfigurationRepository networkAdapterConfigurationRepository,
            WebContentBlockerOptions wcbOptions,
            DnsFilterOptions dnsFilterOptions,
            DnsResolveOptions dnsResolverOptions)
        {
            _dnsFilterService = dnsFilterService;
            _networkAdapterService = networkAdapterService;
            _webContentBlockerRepository = webContentBlockerRepository;
            _webContentBlockerDataSynchronizer = webContentBlockerDataSynchronizer;
            _eventAggregator = eventAggregator;
            _ipv6 = ipv6;
            _dnsFilterOptions = dnsFilterOptions;
            _wcbOptions = wcbOptions;
            _mediator = mediator;
            _dnsServerProvider = dnsServerProvider;
            _networkAdapterRestorer = networkAdapterRestorer;
            _networkAdapterConfigurationRepository = networkAdapterConfigurationRepository;
            _dnsResolver = dnsResolver;
            _dnsResolverOptions = dnsResolverOptions;
        }

        public IReversibleStep<IDnsFilterSettings> CreateStartLocalDnsListenerStep()
        {
            // Arguments go in the order filter service, repository, server provider, options,
            // mediator.
            return new StartLocalDnsListenerStep(
                _dnsFilterService,
                _webContentBlockerRepository,
                _dnsServerProvider,
                _dnsFilterOptions,
                _mediator);
        }

        public IReversibleStep<IUpdateNetworkAdapterConfiguration> CreateUpdateNetworkAdapterStep()
        {
            return new UpdateNetworkAdapterStep(_networkAdapterService, _networkAdapterConfigurationRepository);
        }

        public IReversibleStep<IRestoreNetworkAdapterConfiguration> CreateRestoreNetworkAdapterStep()
        {
            // The restore step and the restore-on-shutdown step take the same two dependencies and
            // differ only in the settings interface they accept.
            return new RestoreNetworkAdapterStep(_networkAdapterConfigurationRepository, _networkAdapterRestorer);
        }

        public IReversibleStep<IRestoreNetworkAdapterOnShutdownConfiguration>
            CreateRestoreOnShutDownNetworkAdapterStep()
        {
            return new RestoreNetworkAdapterOnShutdownStep(
                _networkAdapterConfigurationRepository, _networkAdapterRestorer);
        }

        public IReversibleStep<ISettings> CreateSaveWebContentBlockerSettingsToDbStep()
        {
            return new SaveWebContentBlockerSettingsToDbStep(_webContentBlockerRepository);
        }

        public IReversibleStep<IDnsFilterSettings> CreateStopLocalDnsProxyStep()
        {
            // Returns StopLocalDnsListenerStep, which receives the mediator before the filter
            // options, the reverse of the start step's order.
            return new StopLocalDnsListenerStep(
                _dnsFilterService, _webContentBlockerRepository, _dnsServerProvider, _mediator, _dnsFilterOptions);
        }

        public IReversibleStep<ILeakProtectionReconfigurationSettings> CreateReconfigureLeakProtectionStep()
        {
            // Needs only the event aggregator; no repository or adapter service is involved.
            return new ReconfigureLeakProtectionStep(_eventAggregator);
        }

        public IReversibleStep<ISettings> CreateUpdateBlockedCategoriesStep()
        {
            return new UpdateBlockedCategoriesStep(_dnsFilterService, _webContentBlockerRepository);
        }

        public IReversibleStep<IIPv6Settings> CreateEnableIPv6Step()
        {
            return new EnableIPv6Step(_ipv6, _webContentBlockerRepository);
        }

        public IReversibleStep<IIPv6Settings> CreateDisableIPv6Step()
        {
            // Unlike the enable step, the disable step also receives the network adapter service.
            return new DisableIPv6Step(_ipv6, _networkAdapterService, _webContentBlockerRepository);
        }

        public IReversibleStep<ICleanUpSettings> CreateCleanupDatabaseFromPreviousSessionsStep()
        {
            // Receives both repositories, the web content blocker one and the adapter
            // configuration one.
            return new CleanupDatabaseFromPreviousSessionsStep(
                _webContentBlockerRepository, _networkAdapterConfigurationRepository);
        }

        public IReversibleStep<ISyncSettings> CreateSendSettingsToApiStep()
        {
            return new SendSettingsToApiStep(_webContentBlockerDataSynchronizer);
        }

        public IReversibleStep<IUpdateDnsResolverSettings> CreateUpdateDnsResolverStep()
        {
            return new UpdateDnsResolverStep(_dnsFilterService, _dnsServerProvider, _webContentBlockerRepository);
        }

        public IReversibleStep<IUpdateNetworkAdapterProfilesStep> CreateSynchronizeNetworkAdapterProfilesStep()
        {
            // Builds UpdateNetworkAdapterProfilesStep using only the adapter configuration
            // repository.
            return new UpdateNetworkAdapterProfilesStep(_networkAdapterConfigurationRepository);
        }

        public IReversibleStep<ICheckDnsResolutionSettings> CreateCheckDnsResolutionStep()
        {
            // The checker address list from the options is passed to the step as it is.
            return new CheckDnsResolutionStep(
                _dnsResolver, _wcbOptions.DnsCheckerAddresses, _mediator, _dnsResolverOptions);
        }
    }
}
