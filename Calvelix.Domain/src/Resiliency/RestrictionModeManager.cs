/*
 * Decides when to run restriction checks and runs them in order: the preconditions (no-borders on,
 * no VPN connection, machine awake, network up), then a domain cache reset, then the user-data
 * check, then the port scan. Results do not come back to this class; it only triggers the notifier
 * and the scanner. The port scan also runs again each time the default domain's availability
 * changes.
 */
using System.Net.NetworkInformation;
using NLog;
using Calvelix.Domain.Computer;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.Network;
using Calvelix.Domain.Ports;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Infrastructure.Networking.VPN;

namespace Calvelix.Domain.Resiliency;

#nullable enable

public class RestrictionModeManager : IRestrictionModeManager
{
    private readonly IRestrictedModeState _restrictedModeState;
    private readonly IComputerVpnStatusProvider _computerVpnStatusProvider;
    private readonly IRestrictedModeSettings _settingsStorage;
    private readonly IExternalUserDataNotifier _externalUserData;
    private readonly IPortScanner _port;
    private readonly IComputerState _computerState;
    private readonly INetworkObserver _networkObserver;
    private readonly IAvailableDomainProvider _availableDomainProvider;

    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public RestrictionModeManager(
        IRestrictedModeState restrictedModeState,
        IComputerVpnStatusProvider computerVpnStatusProvider,
        IRestrictedModeSettings settingsStorage,
        IExternalUserDataNotifier externalUserData,
        IPortScanner port,
        IComputerState computerState,
        INetworkObserver networkObserver,
        IAvailableDomainProvider availableDomainProvider)
    {
        _restrictedModeState = restrictedModeState;
        _computerVpnStatusProvider = computerVpnStatusProvider;
        _settingsStorage = settingsStorage;
        _port = port;
        _computerState = computerState;
        _externalUserData = externalUserData;
        _networkObserver = networkObserver;
        _availableDomainProvider = availableDomainProvider;
        // Each availability change starts a new port scan; a cancellation is absorbed inside
        // CheckVpnPorts.
        _availableDomainProvider.OnDefaultDomainAvailabilityChanged += async (_, _) => await CheckVpnPorts();
    }

    public async Task ToggleRestrictionMode(bool isEnabled)
    {
        // The setting is saved in both cases, but a check runs only when the mode is being
        // enabled.
        await _settingsStorage.SaveNoBordersModeEnabled(isEnabled);
        if (isEnabled)
        {
            await CheckRestrictionMode();
        }
    }

    public async Task CheckRestrictionMode()
    {
        var isNetworkAvailable = IsNetworkAvailable();
        // Manual checks find network availability here and include the user-data check; the
        // app-start variant takes availability from the caller and skips it.
        await CheckRestrictions(isNetworkAvailable, true);
    }

    public async Task CheckRestrictionModeOnAppStart(bool isNetworkAvailable) => await CheckRestrictions(isNetworkAvailable, false);

    private async Task CheckRestrictions(bool isNetworkAvailable, bool shouldCheckApiRestrictions)
    {
        if (!await CanCheck(isNetworkAvailable))
        {
            return;
        }

        // The provider cache is cleared only when the default domain is reachable again.
        if (await _availableDomainProvider.IsDefaultDomainAvailable())
        {
            await _availableDomainProvider.ClearCache();
        }

        if (shouldCheckApiRestrictions)
        {
            await _externalUserData.CheckExternalUserData();
        }

        await CheckVpnPorts();
    }

    private async Task<bool> CanCheck(bool isNetworkAvailable)
    {
        // The VPN status is queried only when no-borders is on, which avoids the call when checks
        // are off anyway.
        var canCheck = _restrictedModeState.IsNoBordersEnabled;
        if (canCheck)
        {
            canCheck = !await IsVpnOn();
        }

        return canCheck && !_computerState.IsSleeping && isNetworkAvailable;
    }

    private bool IsNetworkAvailable()
    {
        // Requires both OS-level network availability and a non-empty main adapter gateway.
        var isAvailable = NetworkInterface.GetIsNetworkAvailable() && !string.IsNullOrEmpty(_networkObserver.MainAdapterGateway);
        if (!isAvailable)
        {
            _logger.Warn("Can't check restrictions due to unavailable network");
        }

        return isAvailable;
    }

    private async Task<bool> IsVpnOn()
    {
        return await _computerVpnStatusProvider.IsConnectedWithCalvelix();
    }

    private async Task CheckVpnPorts()
    {
        try
        {
            await _port.CheckDefaultPorts();
        }
        catch (OperationCanceledException)
        {
            _logger.Info("PortCheck was cancelled because of VpnState change");
        }
    }
}
