/*
 * Keeps IP-based website split tunneling in the client in step with the VPN connection, the user's
 * login state, network changes and a website list. Caliburn.Micro message handlers update three
 * shared fields: the on/off flag, the last known VPN state and the current website list. The
 * public methods save settings through SettingsStorage before they touch the client. Each enable
 * call reads the main adapter's IPv4 interface index and gateway from the network observer at that
 * moment. A DomainException is either passed to OnUpdateSplitTunnelDomainException, swallowed or
 * left to reach the caller, depending on the path.
 */
using Caliburn.Micro;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities;

namespace Calvelix.Domain.Features.SplitTunneling;

public class IpSplitTunnelingManager :
    IIpSplitTunnelingManager,
    IHandle<WebsitesSplitTunnelStatusChanged>,
    IHandle<SplitTunneledWebsitesChanged>,
    IHandle<VpnStateChanged>,
    IHandle<UserLoggedIn>,
    IHandle<UserLoggedOut>,
    IHandle<NetworkChanged>
{
    private readonly IIpSplitTunnelingClient _ipSplitTunnelingClient;
    private readonly SettingsStorage _settingsStorage;
    private readonly INetworkObserver _networkObserver;

    /// <summary>
    /// Set by WebsitesSplitTunnelStatusChanged, reloaded from settings on login and cleared on
    /// logout; it gates the network, login and VPN-state handlers.
    /// </summary>
    private bool _isWebsitesWhitelisterEnabled;
    /// <summary>
    /// Starts as Disconnected, so nothing reaches the client until a VpnStateChanged reports
    /// Connected.
    /// </summary>
    private VpnState _currentState = VpnState.Disconnected;
    /// <summary>
    /// Replaced only by SplitTunneledWebsitesChanged; UpdateIpSplitTunneling saves its argument but
    /// leaves this list as it is.
    /// </summary>
    private List<string> _whitelistedWebsites = new List<string>();

    public IpSplitTunnelingManager(IIpSplitTunnelingClient ipSplitTunnelingClient, SettingsStorage settingsStorage, INetworkObserver networkObserver)
    {
        _ipSplitTunnelingClient = ipSplitTunnelingClient;
        _settingsStorage = settingsStorage;
        _networkObserver = networkObserver;
    }

    /// <summary>
    /// Raised with the DomainException caught on login and in DisableIpSplitTunneling; the logout
    /// and VPN-state handlers and DisableIpSplitTunnelingWithoutSaving swallow such exceptions
    /// instead.
    /// </summary>
    public event EventHandler<DomainException>? OnUpdateSplitTunnelDomainException;

    /// <summary>
    /// Reapplies the current list with the adapter index and gateway as they are now, and does
    /// nothing unless bypass is on and connected. There is no catch here, so a DomainException from
    /// the client reaches the caller.
    /// </summary>
    public async Task HandleAsync(NetworkChanged message, CancellationToken cancellationToken)
    {
        if (!_isWebsitesWhitelisterEnabled)
        {
            return;
        }

        if (_currentState != VpnState.Connected)
        {
            return;
        }

        await _ipSplitTunnelingClient.EnableIpSplitTunneling(
            _whitelistedWebsites.ToArray(),
            _networkObserver.MainAdapterIPv4InterfaceIndex,
            _networkObserver.MainAdapterGateway);
    }

    public Task HandleAsync(SplitTunneledWebsitesChanged message, CancellationToken cancellationToken)
    {
        _whitelistedWebsites = message.Domains;
        return Task.CompletedTask;
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        try
        {
            // Reloads the flag from stored settings; when it is on, the current list is saved
            // again and applied if the VPN is already connected.
            _isWebsitesWhitelisterEnabled = await _settingsStorage.GetIpSplitTunnelingEnabled();

            if (_isWebsitesWhitelisterEnabled)
            {
                await UpdateIpSplitTunneling(_whitelistedWebsites.ToArray());
            }
        }
        catch (DomainException e)
        {
            OnUpdateSplitTunnelDomainException?.Invoke(this, e);
        }
    }

    public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        try
        {
            // Clearing the flag first makes later VPN and network events do nothing until the next
            // login or status event. The client is then turned off without changing the stored
            // setting, so the next login restores it.
            _isWebsitesWhitelisterEnabled = false;
            await DisableIpSplitTunnelingWithoutSaving();
        }
        catch (DomainException)
        {
            // Intentionally empty, if there was a domain exception we should have a trouble with driver and it would be handled 
        }
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        try
        {
            // The state is recorded before the switch, so later calls see it even if the client
            // call below throws.
            _currentState = message.State;

            switch (message.State)
            {
                // Connected goes through EnableIpSplitTunneling, which also saves the setting as
                // enabled; any state other than Connected or Disconnected leaves the client alone.
                case VpnState.Connected when _isWebsitesWhitelisterEnabled:
                    await EnableIpSplitTunneling();
                    break;
                case VpnState.Disconnected when _isWebsitesWhitelisterEnabled:
                    // Disconnecting only turns the client off; the stored setting stays on, so it
                    // is applied again on the next connection.
                    await DisableIpSplitTunnelingWithoutSaving();
                    break;
            }
        }
        catch (DomainException)
        {
            // Intentionally empty, if there was a domain exception we should have a trouble with driver and it would be handled 
        }
    }

    public Task HandleAsync(WebsitesSplitTunnelStatusChanged message, CancellationToken cancellationToken)
    {
        _isWebsitesWhitelisterEnabled = message.IsOn;
        return Task.CompletedTask;
    }

    public async Task UpdateIpSplitTunneling(string[] websites)
    {
        // The list is saved even while disconnected; it is applied to the client only when bypass
        // is enabled and the state is Connected.
        await _settingsStorage.SaveSplitTunnelingWebsites(websites.ToList());

        if (_isWebsitesWhitelisterEnabled && _currentState == VpnState.Connected)
        {
            await _ipSplitTunnelingClient.EnableIpSplitTunneling(
                websites,
                _networkObserver.MainAdapterIPv4InterfaceIndex,
                _networkObserver.MainAdapterGateway);
        }
    }

    /// <summary>
    /// Saves the setting as true but leaves the in-memory flag alone, and it applies the list held
    /// from SplitTunneledWebsitesChanged only when connected.
    /// </summary>
    public async Task EnableIpSplitTunneling()
    {
        await _settingsStorage.SaveIpSplitTunnelingEnabled(true);

        if (_currentState == VpnState.Connected)
        {
            await _ipSplitTunnelingClient.EnableIpSplitTunneling(
                _whitelistedWebsites.ToArray(),
                _networkObserver.MainAdapterIPv4InterfaceIndex,
                _networkObserver.MainAdapterGateway);
        }
    }

    /// <summary>
    /// The setting is saved as false before the client call, so it stays false even when the client
    /// throws.
    /// </summary>
    public async Task DisableIpSplitTunneling()
    {
        try
        {
            await _settingsStorage.SaveIpSplitTunnelingEnabled(false);
            await _ipSplitTunnelingClient.DisableIpSplitTunneling();
        }
        catch (DomainException e)
        {
            OnUpdateSplitTunnelDomainException?.Invoke(this, e);
        }
    }

    /// <summary>
    /// Turns the client off but keeps the saved setting; the logout and VPN-disconnect handlers use
    /// it.
    /// </summary>
    public async Task DisableIpSplitTunnelingWithoutSaving()
    {
        try
        {
            await _ipSplitTunnelingClient.DisableIpSplitTunneling();
        }
        catch (DomainException)
        {
            // Intentionally empty, if there was a domain exception we should have a trouble with driver and it would be handled 
        }
    }
}
