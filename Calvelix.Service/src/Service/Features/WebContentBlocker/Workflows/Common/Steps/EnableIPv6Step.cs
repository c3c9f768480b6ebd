/*
 * Undoes DisableIPv6Step from its persisted records. Run loads the saved adapter records,
 * re-enables IPv6 on those that had it on, and then clears the records. Enable failures are only
 * logged, so Run always continues to the clear. Rollback saves the loaded records back and
 * disables IPv6 again on the adapters Run attempted, also only logging failures.
 */
using FluentResults;
using NLog;
using Calvelix.ServiceContracts.VPN;
using Calvelix.Utilities;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;

public class EnableIPv6Step : ReversibleStepBase, IReversibleStep<IIPv6Settings>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IIPv6 _ipv6;
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    /// <summary>
    /// Run replaces this with the repository's list, and Rollback writes the same list back
    /// unchanged.
    /// </summary>
    private List<NetworkAdapterWithIpv6Data> _originalIpv6Adapters = [];
    private readonly List<NetworkAdapterWithIpv6Data> _originalAdaptersWithModifiedIpv6Parameter = [];

    public EnableIPv6Step(
        IIPv6 ipv6,
        IWebContentBlockerRepository webContentBlockerRepository)
    {
        _ipv6 = ipv6;
        _webContentBlockerRepository = webContentBlockerRepository;
    }

    public async Task Run(IIPv6Settings context, CancellationToken token)
    {
        _originalIpv6Adapters = await _webContentBlockerRepository.GetAdaptersWithDisabledIpv6();

        foreach (var adapter in _originalIpv6Adapters.Where(a => a.IsIpv6Enabled))
        {
            // The adapter is added before the enable attempt, so Rollback also disables adapters
            // whose enable failed.
            _originalAdaptersWithModifiedIpv6Parameter.Add(adapter);
            // The lambda captures the current loop adapter, so each warning names the id that
            // failed.
            _ipv6.TryToEnableIpv6OnNetworkAdapter(adapter.NetworkAdapterId)
                .OnFailure((List<IError> errors) => LogException(errors, adapter.NetworkAdapterId));
        }

        await _webContentBlockerRepository.CleanAllAdaptersWithDisabledIpv6();
    }

    public async Task Rollback(IIPv6Settings context)
    {
        await _webContentBlockerRepository.SaveAdaptersWithDisabledIpv6(_originalIpv6Adapters);

        foreach (var adapter in _originalAdaptersWithModifiedIpv6Parameter)
        {
            _ipv6.TryToDisableIpv6OnNetworkAdapter(adapter.NetworkAdapterId)
                .OnFailure((List<IError> errors) => LogException(errors, adapter.NetworkAdapterId));
        }
    }

    private static void LogException(List<IError> errors, Guid networkAdapterId)
    {
        _logger.Warn($"Failed to toggle IPv6 on network adapter {networkAdapterId}. Error: {errors.FirstOrDefault()?.Message}");
    }
}
