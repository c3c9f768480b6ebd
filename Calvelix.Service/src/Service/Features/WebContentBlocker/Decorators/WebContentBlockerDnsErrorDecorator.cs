/*
 * Wraps another IWebContentBlocker, forwards every member to it, and adds one reaction to
 * failures. Enable, both VPN reconfigure methods and ReconfigureForNetworkChanges attach
 * HandleMissingIpv4DnsServerException through OnFailureAsync. When one of these inner calls fails
 * with errors that include a MissingIpv4DnsServerException, a WebContentBlockerDnsErrorOccured
 * event is published on the event aggregator. Disable, Reconfigure, both clean-up methods and
 * IsEnabled are forwarded with no such check.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Exceptions;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Services;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.WebContentBlocker.Decorators;

public class WebContentBlockerDnsErrorDecorator : IWebContentBlocker
{
    /// <summary>
    /// The wrapped implementation that does the real work; every member delegates here.
    /// </summary>
    private readonly IWebContentBlocker _webContentBlocker;
    private readonly IEventAggregator _eventAggregator;

    public WebContentBlockerDnsErrorDecorator(
        IWebContentBlocker webContentBlocker,
        IEventAggregator eventAggregator)
    {
        _webContentBlocker = webContentBlocker;
        _eventAggregator = eventAggregator;
    }

    public bool IsEnabled => _webContentBlocker.IsEnabled;

    public Task<Result> Enable(WebContentBlockerSettings settings, bool shouldSyncWithApi, string code = "", CancellationToken token = default) =>
        _webContentBlocker.Enable(settings, shouldSyncWithApi, code, token)
            .OnFailureAsync(HandleMissingIpv4DnsServerException);

    public Task<Result> ReconfigureForConnectedVpn(WebContentBlockerSettings settings, VpnProtocol protocol, CancellationToken token = default) =>
        _webContentBlocker.ReconfigureForConnectedVpn(settings, protocol, token)
            .OnFailureAsync(HandleMissingIpv4DnsServerException);

    public Task<Result> ReconfigureForDisconnectedVpn(WebContentBlockerSettings settings, VpnProtocol protocol, CancellationToken token = default) =>
        _webContentBlocker.ReconfigureForDisconnectedVpn(settings, protocol, token)
            .OnFailureAsync(HandleMissingIpv4DnsServerException);

    /// <summary>
    /// Disable and Reconfigure skip the DNS error check, so a missing IPv4 DNS server reported by
    /// them publishes no event.
    /// </summary>
    public Task<Result> Disable(WebContentBlockerSettings settings, bool shouldSyncWithApi, string code = "", CancellationToken token = default) =>
        _webContentBlocker.Disable(settings, shouldSyncWithApi, code, token);

    public Task<Result> Reconfigure(WebContentBlockerSettings settings, bool shouldSyncWithApi, string code = "", CancellationToken token = default) =>
        _webContentBlocker.Reconfigure(settings, shouldSyncWithApi, code, token);

    public Task<Result> ReconfigureForNetworkChanges(Guid activatedNetworkInterfaceId, CancellationToken token = default) =>
        _webContentBlocker.ReconfigureForNetworkChanges(activatedNetworkInterfaceId, token)
            .OnFailureAsync(HandleMissingIpv4DnsServerException);

    public Task<Result> CleanUp() =>
        _webContentBlocker.CleanUp();

    public Task<Result> CleanUpOnShutDown() =>
        _webContentBlocker.CleanUpOnShutDown();

    /// <summary>
    /// Runs only on the failure path of the wrapped calls and receives that result's error list. It
    /// publishes the DNS error event only when HasExceptionType finds a
    /// MissingIpv4DnsServerException among the errors. Any other failure passes without an event,
    /// and the published event carries no data.
    /// </summary>
    private async Task HandleMissingIpv4DnsServerException(List<IError> errors)
    {
        if (errors.HasExceptionType<MissingIpv4DnsServerException>())
        {
            await _eventAggregator.PublishAsync(new WebContentBlockerDnsErrorOccured());
        }
    }
}
