/*
 * Starts the local DNS filter listener for a workflow and records its settings, and undoes both on
 * rollback. Run gets service credentials through the mediator. It builds filter settings from the
 * context's listener endpoint, the active DNS server and the bitwise flags of the blocked
 * categories, then starts the filter service. Last, it replaces the stored settings with the new
 * ones and keeps the old copy. Rollback stops the service and writes that old copy back. The copy
 * lives in an instance field, so Rollback relies on the same instance having run Run first.
 */
using MediatR;
using NLog;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.VpnConnection.Queries;
using Calvelix.Service.Features.WebContentBlocker.Exceptions;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Options;
using Calvelix.Service.Features.WebContentBlocker.Providers;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;
public class StartLocalDnsListenerStep : ReversibleStepBase, IReversibleStep<IDnsFilterSettings>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IDnsFilterService _dnsFilterService;
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    private readonly IWebContentBlockerDnsServerProvider _dnsServerProvider;
    private readonly IMediator _mediator;
    private readonly DnsFilterOptions _dnsFilterOptions;

    /// <summary>
    /// Holds the settings that were stored before Run replaced them. It stays null if Run failed
    /// before reading them or if nothing was stored, and then Rollback only stops the service.
    /// </summary>
    private DnsFilterSettingsData? _originalSettings;

    public StartLocalDnsListenerStep(IDnsFilterService dnsFilterService, IWebContentBlockerRepository webContentBlockerRepository, IWebContentBlockerDnsServerProvider dnsServerProvider, DnsFilterOptions dnsFilterOptions, IMediator mediator)
    {
        _dnsFilterService = dnsFilterService;
        _webContentBlockerRepository = webContentBlockerRepository;
        _dnsFilterOptions = dnsFilterOptions;
        _mediator = mediator;
        _dnsServerProvider = dnsServerProvider;
    }

    public async Task Run(IDnsFilterSettings context, CancellationToken token)
    {
        // Credentials are checked before anything starts, so a missing result throws before the
        // service or the stored settings change.
        var credentialsData = await _mediator.Send(new ServiceCredentialsQuery(), token) ?? throw new ReversibleStepException("Can't create a context without credentials.");
        var settings = await CreateDnsFilterSettings(context.ListenerEndpointIpv4, context.Settings);
        _logger.Info($"Starting local DNS listener using local IP address {settings.ListenerEndpointIpv4.IpAddress} DNS resolver server: {settings.DnsResolverIpAddress} " +
            $"Blocked category bitwise flags: {string.Join(',', context.Settings.BlockedWebCategoryIds)}");

        _dnsFilterService.Start(settings, _dnsFilterOptions, credentialsData);

        // The old settings are read only after Start returns. If Start throws, they are never
        // captured and storage keeps its previous value.
        _originalSettings = await _webContentBlockerRepository.GetDnsFilterSettings();
        await _webContentBlockerRepository.SaveDnsFilterSettings(settings.MapToData());
    }

    public async Task Rollback(IDnsFilterSettings context)
    {
        _dnsFilterService.Stop();

        if (_originalSettings is not null)
        {
            await _webContentBlockerRepository.SaveDnsFilterSettings(_originalSettings);
        }
    }

    private async Task<DnsFilterSettings> CreateDnsFilterSettings(IpEndpoint dnsListenerIpEndpoint, WebContentBlockerSettings settings)
    {
        var blockCategories = await _webContentBlockerRepository.GetWebContentBlockerCategories();
        var webCategoryBitwiseFlags = MapBitwiseFlags(settings.BlockedWebCategoryIds, blockCategories);

        return new DnsFilterSettings()
        {
            ListenerEndpointIpv4 = dnsListenerIpEndpoint,
            DnsResolverIpAddress = await _dnsServerProvider.GetActiveDnsServer(),
            WebCategoryBitwiseFlags = webCategoryBitwiseFlags
        };
    }

    /// <summary>
    /// Keeps the categories whose Id is in the blocked list, in the category list's order. For
    /// example, categories A (flag 1), B (flag 2) and C (flag 4) with blocked ids [C, A] give [1,
    /// 4]. Ids with no matching category are dropped.
    /// </summary>
    private static ulong[] MapBitwiseFlags(List<Guid> blockedWebCategoryIds, List<WebContentBlockerCategory> blockedWebCategories)
    {
        return blockedWebCategories.Where(p => blockedWebCategoryIds.Contains(p.Id)).Select(q => q.BitwiseFlag).ToArray();
    }
}
