/*
 * Drives an OpenVPN connection through OpenVpnConnectionManager and turns the manager's callbacks
 * into aggregator messages and a local VpnStateChanged event. Connect stores the entry and
 * protocol, generates a config file, maps both into a manager connection and starts it. Status
 * callbacks publish the mapped state and delete config files on Auth or Idle. On Auth they disable
 * IPv6 and enable leak protection; on Idle they re-enable IPv6. Pause and resume reuse the stored
 * entry and protocol. When the new-framework option is enabled, manager callbacks are never
 * subscribed, so this hub publishes nothing on status changes or errors.
 */
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Firewall;
using Calvelix.ServiceContracts;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.VPN;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Windows.Common.Options;
using Calvelix.Vpn;
using OpenVpnConnection = Calvelix.Vpn.OpenVpnConnection;

namespace Calvelix.Service.VPN.OpenVPN;

public class OpenVpnConnectionHub : IOpenVpnService, IPausable
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IIPv6 _ipv6;
    private readonly IOpenVpnConfig _openVpnConfigFileGenerator;
    private readonly IEventAggregator _eventAggregator;
    private readonly OpenVpnConnectionManager _vpnConnectionManager;
    private readonly LeakProtection _leakProtection;

    /// <summary>
    /// Last entry given to Connect. DisablePauseAsync reconnects with it, and the Auth branch takes
    /// the leak-protection host from it.
    /// </summary>
    private OpenVpnEntry _connection;
    /// <summary>
    /// Protocol given to Connect, attached to every status mapped afterwards.
    /// </summary>
    private int _currentProtocol;

    public event Action<OpenVpnDetailedState> VpnStateChanged;

    public OpenVpnConnectionHub(
        IEventAggregator eventAggregator,
        OpenVpnConnectionManager vpnConnectionManager,
        IOpenVpnConfig openVpnConfigFileGenerator,
        IIPv6 ipv6,
        LeakProtection leakProtection,
        NewVpnFrameworkOptions options)
    {
        _eventAggregator = eventAggregator;
        _vpnConnectionManager = vpnConnectionManager;
        _openVpnConfigFileGenerator = openVpnConfigFileGenerator;
        _ipv6 = ipv6;
        _leakProtection = leakProtection;

        if (options.IsEnabled == true)
        {
            return;
        }

        _vpnConnectionManager.StatusChanged += CallbackStatusChanged!;
        _vpnConnectionManager.ErrorOccured += CallbackErrorOccurred!;
    }

    public async Task Connect(OpenVpnEntry connection, int protocol)
    {
        _logger.Info(
            $"OpenVPN connect received. Country: {connection.Tag?.Country}, Name: {connection.Tag?.Name}, Type: {connection.Tag?.Type}, Port: {connection.Port}, Protocol: {connection.Protocol}");

        try
        {
            Guard.NotNull(connection);

            // Leak protection is turned off before the new attempt and turned back on with the new
            // host once the manager reports Auth.
            await _leakProtection.DisableCalvelixLeakProtection();
            
            // Stored before config generation, so a failed attempt still leaves this entry as the
            // one resume will retry.
            _connection = connection;
            _currentProtocol = protocol;

            var configFileContent = await _openVpnConfigFileGenerator.Generate(connection);
            var openVpnConnection = ContractMapper.Map(connection, configFileContent);

            await _vpnConnectionManager.Connect(openVpnConnection);

        }
        catch (OpenVpnException e)
        {
            _logger.Error(e, "Failed to connect to OpenVPN.");
            // Only OpenVpnException is caught. It becomes a published error with code 1000 and
            // Disconnected state, and the caller sees normal completion. Other exceptions
            // propagate.
            await _eventAggregator.PublishAsync(
                new OpenVpnErrorOccurredArgs(new OpenVpnError(1000, e.Message), connection.Tag,
                    OpenVpnDetailedState.Disconnected), CancellationToken.None);
        }
    }

    public async Task Disconnect(bool isReconnectAfterDrop = false)
    {
        try
        {
            // On a reconnect after a drop, leak protection is left as it is. Otherwise it is
            // disabled before disconnecting.
            if (!isReconnectAfterDrop)
                await _leakProtection.DisableCalvelixLeakProtection();
            
            await _vpnConnectionManager.Disconnect();
        }
        catch (OpenVpnException e)
        {
            _logger.Error(e, "Failed to disconnect from OpenVPN.");
            // No entry is at hand here, so the error carries a null tag.
            await _eventAggregator.PublishAsync(
                new OpenVpnErrorOccurredArgs(new OpenVpnError(1000, e.Message), null,
                    OpenVpnDetailedState.Disconnected), CancellationToken.None);
        }
    }

    /// <summary>
    /// Wraps the synchronous mapping in a completed task.
    /// </summary>
    public Task<VpnConnection> GetCurrentConnectionAsync() =>
        Task.FromResult((VpnConnection)GetCurrentConnection());

    public bool IsConnected() => IsCurrentVpnState(OpenVpnDetailedState.Connected);

    public async Task EnablePauseAsync()
    {
        // Pause acts only from Connected. Any other state leaves the connection untouched.
        if (IsCurrentVpnState(OpenVpnDetailedState.Connected))
        {
            await Disconnect();
        }
    }

    public async Task DisablePauseAsync()
    {
        // Resume acts only from Disconnected. It replays the stored entry and protocol through the
        // full Connect path, config generation included.
        if (IsCurrentVpnState(OpenVpnDetailedState.Disconnected))
        {
            await Connect(_connection, _currentProtocol);
        }
    }

    public VpnConnection GetCurrentConnection()
    {
        // Reads the manager's live status each call and tags it with the stored protocol.
        return ContractMapper.Map(_vpnConnectionManager.VpnStatus, _currentProtocol);
    }

    /// <summary>
    /// This is async void because it is an event handler. The try/catch keeps failures from
    /// escaping, since nothing awaits this method.
    /// </summary>
    private async void CallbackStatusChanged(object _, OpenVpnStatusChangedEventArgs arg)
    {
        try
        {
            var connectionStateChanged = ContractMapper.Map(arg, _currentProtocol);
            _logger.Info($"OpenVpn state changed to {connectionStateChanged.State}");

            // The aggregator publish is awaited before local subscribers are notified, so they
            // hear about a state only after it is published.
            await _eventAggregator.PublishAsync(connectionStateChanged, CancellationToken.None);
            VpnStateChanged?.Invoke(connectionStateChanged.State);

            // Config files are removed at Auth and at Idle, the same two states the switch below
            // acts on.
            if (arg.Status!.State is OpenVpnState.Auth or OpenVpnState.Idle)
            {
                _openVpnConfigFileGenerator.DeleteOpenVpnConfigFilesSafely();
            }

            switch (arg.Status!.State)
            {
                case OpenVpnState.Auth:
                    await _ipv6.TryToDisableIPv6();
                    // The stored entry's host is passed for both host arguments. This relies on
                    // Connect having set _connection.
                    await _leakProtection.EnableCalvelixLeakProtection(VpnProtocol.OpenVpn, _connection.Host, _connection.Host);
                    break;
                case OpenVpnState.Idle:
                    // EnableIPv6 rechecks the manager's live status rather than the event's state.
                    await EnableIPv6();
                    break;
            }
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to handle OpenVPN status change");
        }
    }

    private bool IsCurrentVpnState(OpenVpnDetailedState state)
    {
        var vpnStatus = GetCurrentConnection();
        // The null check lets a missing mapped status count as "not in this state".
        return vpnStatus != null && vpnStatus.State == state;
    }

    private async Task EnableIPv6()
    {
        if (IsCurrentVpnState(OpenVpnDetailedState.Disconnected))
        {
            // IPv6 returns only when the manager's current status maps to Disconnected at the
            // moment Idle is handled.
            await _ipv6.TryToEnableIPv6();
        }
    }

    private async void CallbackErrorOccurred(object _, OpenVpnErrorOccuredEventArgs arg)
    {
        try
        {
            // Leak protection is disabled first, then the error is published, then config files
            // are removed. If any step throws, the later steps are skipped.
            await _leakProtection.DisableCalvelixLeakProtection();
            
            await _eventAggregator.PublishAsync(ContractMapper.Map(arg), CancellationToken.None);

            _openVpnConfigFileGenerator.DeleteOpenVpnConfigFilesSafely();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to handle OpenVPN error occured");
        }
    }
}
