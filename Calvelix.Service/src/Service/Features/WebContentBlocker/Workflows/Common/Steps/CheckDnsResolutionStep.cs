/*
 * Checks that DNS queries sent to the listener's IPv4 address can resolve the configured checker
 * addresses, and fails the workflow step if they cannot. Run first asks the mediator for a per-try
 * timeout controlled by a feature flag, falling back to the injected resolver options. It then
 * passes the addresses, the single listener IP and that timeout to the resolver. A failed result
 * goes to HandleDnsResolutionFailure, which logs and throws ReversibleStepException. Rollback only
 * logs, because Run changes no state.
 */
using FluentResults;
using MediatR;
using NLog;
using Calvelix.Infrastructure.Networking.DnsService.Options;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Service.Features.FeaturesAvailability.Models;
using Calvelix.Service.Features.FeaturesAvailability.Queries;
using Calvelix.Service.Features.WebContentBlocker.Exceptions;
using Calvelix.Utilities;
using Calvelix.Utilities.Workflow;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;

public class CheckDnsResolutionStep : ReversibleStepBase, IReversibleStep<ICheckDnsResolutionSettings>
{
    private readonly IDnsResolver _dnsResolver;
    private readonly IMediator _mediator;
    private readonly string[] _dnsCheckerAddresses;
    private readonly DnsResolveOptions _dnsResolverOptions;
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public CheckDnsResolutionStep(
        IDnsResolver dnsResolver,
        string[] dnsCheckerAddresses,
        IMediator mediator,
        DnsResolveOptions dnsResolverOptions)
    {
        _dnsResolver = dnsResolver;
        _dnsCheckerAddresses = dnsCheckerAddresses;
        _dnsResolverOptions = dnsResolverOptions;
        _mediator = mediator;
    }
    public async Task Run(ICheckDnsResolutionSettings context, CancellationToken token)
    {
        var timeout = await GetDnsQueryTimeoutPerRetry();

        // The listener IP is wrapped in a one-element array. The failure handler receives the
        // error list of a failed result.
        await _dnsResolver.ResolveFirstSuccessful(_dnsCheckerAddresses, [context.ListenerEndpointIpv4.IpAddress],
                false, timeout, token)
            .OnFailureAsync(HandleDnsResolutionFailure);
    }

    public Task Rollback(ICheckDnsResolutionSettings context)
    {
        _logger.Info("CheckDnsResolutionStep rollback skipped");
        return Task.CompletedTask;
    }
    /// <summary>
    /// Throwing, rather than returning, is what surfaces the failure to the workflow. Only the
    /// first error's message is kept, so an empty list puts an empty message into both the log and
    /// the exception text.
    /// </summary>
    private static Task HandleDnsResolutionFailure(List<IError> errorMessages)
    {
        var errorMessage = errorMessages.FirstOrDefault()?.Message;
        _logger.Error($"Check DNS resolution step failed, no addresses resolved with error: {errorMessage}");
        throw new ReversibleStepException($"DNS resolution check step failed: No hostnames resolved. With error: {errorMessage}");
    }
    /// <summary>
    /// A missing result, a disabled feature or a configured timeout of exactly zero all fall back
    /// to the resolver's default per-try timeout. For example, enabled with 3 seconds returns 3
    /// seconds, while enabled with zero returns the default.
    /// </summary>
    private async Task<TimeSpan> GetDnsQueryTimeoutPerRetry()
    {
        var query = new FeatureWithConfigQuery<WebContentBlockerDnsCheckConfig> { FeatureName = "feature_web_content_blocker_dns_check_timeout_windows" };
        var result = await _mediator.Send(query);

        if (result is null || result.IsEnabled == false || result.Config.WcbDnsResolutionTimeout == TimeSpan.Zero)
        {
            return _dnsResolverOptions.DnsResolveTimeoutPerTry;
        }

        return result.Config.WcbDnsResolutionTimeout;
    }
}
