using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Locations.QuickConnect;
using Calvelix.Domain.VPN;

namespace Calvelix.Application;

/// <summary>
/// The connect actions of the screens and notifications: connect to the quick-connect location, or
/// to a chosen or manually entered location. A connection that fails is logged here; the
/// connection manager reports the failure to the user.
/// </summary>
public class VpnService
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IQuickConnect _quickConnect;

    public VpnService(IVpnConnectionManager vpnConnectionManager, IQuickConnect quickConnect)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _quickConnect = quickConnect;
    }

    /// <summary>
    /// Connects to the quick-connect location; with no valid one, nothing is connected.
    /// </summary>
    public async Task QuickConnect(ConnectionChangeIntent connectionChangeIntent = ConnectionChangeIntent.QuickConnect,
        ConnectionReason connectionReason = ConnectionReason.Regular)
    {
        var location = await _quickConnect.GetValidatedOptimalLocation();
        if (!location.HasValue)
        {
            _logger.Warn("Quick connect skipped: no valid quick-connect location.");
            return;
        }

        await TryConnect(location.Value, connectionChangeIntent, connectionReason);
    }

    public async Task TryConnect(Location location, ConnectionChangeIntent connectionChangeIntent, ConnectionReason connectionReason)
    {
        try
        {
            await _vpnConnectionManager.Connect(location, connectionChangeIntent, connectionReason);
        }
        catch (DomainException e)
        {
            _logger.Error(e, $"Failed to connect to {location.Name}.");
        }
    }

    public async Task TryConnectManually(ManualLocation location, ConnectionChangeIntent connectionChangeIntent)
    {
        try
        {
            await _vpnConnectionManager.ConnectManually(location, connectionChangeIntent);
        }
        catch (DomainException e)
        {
            _logger.Error(e, "Failed to connect to the manual location.");
        }
    }
}
