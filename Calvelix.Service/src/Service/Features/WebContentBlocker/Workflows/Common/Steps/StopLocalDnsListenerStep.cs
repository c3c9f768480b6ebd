/*
 * Stops the local DNS filter listener and clears its stored settings, with a rollback that
 * restarts the listener from the settings it removed. Run stops the service, keeps the stored
 * settings in a field and then cleans storage. Rollback rebuilds the filter settings from that
 * saved copy, with fresh credentials and the currently active DNS server rather than a stored
 * resolver. It then restarts the service and saves the copy back.
 */
using MediatR;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.VpnConnection.Queries;
using Calvelix.Service.Features.WebContentBlocker.Exceptions;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Options;
using Calvelix.Service.Features.WebContentBlocker.Providers;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;
public class StopLocalDnsListenerStep : ReversibleStepBase, IReversibleStep<IDnsFilterSettings>
{
    private readonly IDnsFilterService _dnsFilterService;
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    private readonly IMediator _mediator;
    private readonly IWebContentBlockerDnsServerProvider _dnsServerProvider;
    private readonly DnsFilterOptions _dnsFilterOptions;
    /// <summary>
    /// Filled by Run. It is null when nothing was stored or when Stop threw before the read, and
    /// then Rollback returns at once and leaves the listener stopped.
    /// </summary>
    private DnsFilterSettingsData? _originalSettings;

    public StopLocalDnsListenerStep(IDnsFilterService dnsFilterService, IWebContentBlockerRepository webContentBlockerRepository, IWebContentBlockerDnsServerProvider dnsServerProvider, IMediator mediator, DnsFilterOptions dnsFilterOptions)
    {
        _dnsFilterService = dnsFilterService;
        _webContentBlockerRepository = webContentBlockerRepository;
        _mediator = mediator;
        _dnsFilterOptions = dnsFilterOptions;
        _dnsServerProvider = dnsServerProvider;
    }

    public async Task Run(IDnsFilterSettings context, CancellationToken token)
    {
        _dnsFilterService.Stop();

        _originalSettings = await _webContentBlockerRepository.GetDnsFilterSettings();

        await _webContentBlockerRepository.CleanDnsFilterSettings();
    }

    public async Task Rollback(IDnsFilterSettings context)
    {
        if (_originalSettings is null)
        {
            return;
        }
        // A missing credentials result throws here, before the service is restarted or storage is
        // restored.
        var serviceCredentials = await _mediator.Send(new ServiceCredentialsQuery()) ?? throw new ReversibleStepException("Failed to retrieve service credentials.");
        var dnsfilterSettings = new DnsFilterSettings
        {
            ListenerEndpointIpv4 = new IpEndpoint
            {
                IpAddress = _originalSettings.ListenerEndpointAddressIpv4,
                Port = _originalSettings.ListenerEndpointPort
            },
            WebCategoryBitwiseFlags = _originalSettings.WebCategoryBitwiseFlags,
            DnsResolverIpAddress = await _dnsServerProvider.GetActiveDnsServer()
        };
        _dnsFilterService.Start(dnsfilterSettings, _dnsFilterOptions, serviceCredentials);

        await _webContentBlockerRepository.SaveDnsFilterSettings(_originalSettings);
    }
}
