/*
 * Probes whether web content filtering is in effect. It collects the DNS server addresses of every
 * network adapter, asks all of them to resolve a fixed hostname, and reports Active when any
 * answer contains the loopback address. The resulting state is synced through the data
 * synchronizer first and then published as a WebContentBlockerDeviceStateChanged event. If any
 * step throws, the exception is logged as a warning and neither the sync nor the event happens, so
 * other components keep the previous state.
 */
using NLog;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.DataSync;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

namespace Calvelix.Service.Features.WebContentBlocker.Services.Monitoring
{
    public class WebContentBlockerHealthChecker : IWebContentBlockerHealthChecker
    {
        private const string HostnameToCheck = "webfilterstatus.example";
        private const string HealthyIpResolved = "127.0.0.1";
        private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly IDnsResolver _dnsResolver;
        private readonly INetworkAdapterService _networkAdapterService;
        private readonly IWebContentBlockerDataSynchronizer _webContentBlockerDataSynchronizer;
        private readonly IEventAggregator _eventAggregator;

        public WebContentBlockerHealthChecker(
            INetworkAdapterService networkAdapterService,
            IDnsResolver dnsResolver,
            IWebContentBlockerDataSynchronizer webContentBlockerDataSynchronizer,
            IEventAggregator eventAggregator)
        {
            _networkAdapterService = networkAdapterService;
            _dnsResolver = dnsResolver;
            _webContentBlockerDataSynchronizer = webContentBlockerDataSynchronizer;
            _eventAggregator = eventAggregator;
        }

        public async Task CheckState(CancellationToken cancellationToken)
        {
            try
            {
                var allAdaptersDnsServers = _networkAdapterService.GetAllNetworkAdaptersDnsAddresses();
                var response = await _dnsResolver.ResolveMany(HostnameToCheck, allAdaptersDnsServers, token: cancellationToken);
                var newState = response.Any(a => a.Contains(HealthyIpResolved)) ? WebContentBlockerDeviceState.Active : WebContentBlockerDeviceState.Error;

                _logger.Info($"Web content blocker health check completed, state: {newState}.");

                await _webContentBlockerDataSynchronizer.SyncDeviceState(newState);
                await _eventAggregator.PublishAsync(new WebContentBlockerDeviceStateChanged { State = newState }, cancellationToken);
            }
            catch (Exception ex)
            {
                // Every exception is caught here, including any cancellation exception raised by
                // the awaited calls, so CheckState itself never throws from these steps.
                _logger.Warn("Web content blocker health check failed to fetch answer. " + ex.Message);
            }
        }
    }
}
