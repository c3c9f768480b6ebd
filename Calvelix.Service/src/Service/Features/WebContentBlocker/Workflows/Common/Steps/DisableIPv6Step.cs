/*
 * Turns off IPv6 on every default-gateway network adapter and persists each adapter's prior IPv6
 * state, which EnableIPv6Step later reads back. Run records the state before disabling. Adapters
 * whose state cannot be read are logged and skipped, and a failed disable throws
 * ReversibleStepException. Rollback re-enables only the adapters that had IPv6 on, then clears the
 * persisted records.
 */
using FluentResults;
using NLog;
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.ServiceContracts.VPN;
using Calvelix.Service.Features.WebContentBlocker.Exceptions;
using Calvelix.Utilities;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;

public class DisableIPv6Step : ReversibleStepBase, IReversibleStep<IIPv6Settings>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IIPv6 _ipv6;
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    private readonly INetworkAdapterService _networkAdapterService;
    /// <summary>
    /// Run fills this in adapter order and Rollback reads it back.
    /// </summary>
    private readonly List<NetworkAdapterWithIpv6Data> _originalIpv6Adapters = [];

    public DisableIPv6Step(
        IIPv6 ipv6,
        INetworkAdapterService networkAdapterService,
        IWebContentBlockerRepository webContentBlockerRepository)
    {
        _ipv6 = ipv6;
        _networkAdapterService = networkAdapterService;
        _webContentBlockerRepository = webContentBlockerRepository;
    }

    public async Task Run(IIPv6Settings context, CancellationToken token)
    {
        var adapters = _networkAdapterService.GetNetworkAdapterConfigurations(NetworkAdapterTypes.DefaultGatewayAdapter);
        foreach (var adapter in adapters)
        {
            var result = _ipv6.IsIpv6Enabled(adapter.NetworkAdapterId);
            if (result.IsFailed)
            {
                _logger.Warn($"Failed to get IPv6 binding and status for adapter {adapter.NetworkAdapterId}.");
                continue;
            }

            // The adapter is recorded before the disable attempt, so a Rollback after a mid-loop
            // throw still covers it. Adapters that already had IPv6 off are recorded with false
            // and are skipped on rollback.
            _originalIpv6Adapters.Add(new NetworkAdapterWithIpv6Data { NetworkAdapterId = adapter.NetworkAdapterId, IsIpv6Enabled = result.Value });
            _ipv6.TryToDisableIpv6OnNetworkAdapter(adapter.NetworkAdapterId)
                .OnFailure(ThrowException);
        }

        // This is reached only if no disable threw, so a failure leaves nothing persisted from
        // this run.
        await _webContentBlockerRepository.SaveAdaptersWithDisabledIpv6(_originalIpv6Adapters);
    }

    public async Task Rollback(IIPv6Settings context)
    {
        foreach (var adapter in _originalIpv6Adapters.Where(a => a.IsIpv6Enabled))
        {
            // A failure throws and ends the loop, so the remaining adapters stay disabled and the
            // persisted records are not cleared.
            _ipv6.TryToEnableIpv6OnNetworkAdapter(adapter.NetworkAdapterId)
                .OnFailure(ThrowException);
        }

        await _webContentBlockerRepository.CleanAllAdaptersWithDisabledIpv6();
    }

    private static void ThrowException(List<IError> errors)
    {
        throw new ReversibleStepException(errors.FirstOrDefault()?.Message ?? "Failed to toggle IPv6");
    }
}
