/*
 * Points the running DNS filter at the currently active DNS server as a reversible workflow step.
 * Run first keeps the resolver address and port from the stored filter settings. It then asks the
 * provider for the active server and sets it on the filter service. Rollback puts the kept
 * endpoint back. Only the running service changes, and the stored settings stay as they were.
 */
using NLog;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Providers;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;
public class UpdateDnsResolverStep : ReversibleStepBase, IReversibleStep<IUpdateDnsResolverSettings>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IDnsFilterService _dnsFilterService;
    private readonly IWebContentBlockerDnsServerProvider _dnsServerProvider;
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    /// <summary>
    /// Null when no filter settings were stored. In that case Rollback leaves the new resolver in
    /// place.
    /// </summary>
    private IpEndpoint? _originalDnsResolverEndpoint;

    public UpdateDnsResolverStep(IDnsFilterService dnsFilterService, IWebContentBlockerDnsServerProvider dnsServerProvider, IWebContentBlockerRepository webContentBlockerRepository)
    {
        _dnsFilterService = dnsFilterService;
        _dnsServerProvider = dnsServerProvider;
        _webContentBlockerRepository = webContentBlockerRepository;
    }

    public async Task Run(IUpdateDnsResolverSettings context, CancellationToken token)
    {
        // The old endpoint is read before the new one is fetched, so a failure in the provider
        // still leaves a value for Rollback to restore.
        if (await _webContentBlockerRepository.GetDnsFilterSettings() is { } originalFilterSettings)
        {
            _originalDnsResolverEndpoint = new IpEndpoint
            {
                IpAddress = originalFilterSettings.DnsResolverIpAddressIpv4,
                Port = originalFilterSettings.DnsResolverPort
            };
        }

        var ipEndpoint = await _dnsServerProvider.GetActiveDnsServer();

        _logger.Info($"Dns resolver updated to: {ipEndpoint.IpAddress}");
        _dnsFilterService.SetResolverEndpoint(ipEndpoint);
    }

    public Task Rollback(IUpdateDnsResolverSettings context)
    {
        if (_originalDnsResolverEndpoint is not null)
        {
            _dnsFilterService.SetResolverEndpoint(_originalDnsResolverEndpoint);
        }

        return Task.CompletedTask;
    }
}
