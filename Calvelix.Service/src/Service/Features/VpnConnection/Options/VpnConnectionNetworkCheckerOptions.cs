/*
 * Hosts and per-ping timeout for network checks, read from the
 * "vpnConnectionNetworkCheckerOptions" section.
 */
namespace Calvelix.Service.Features.VpnConnection.Options;

public class VpnConnectionNetworkCheckerOptions
{
    public const string ConfigurationSection = "vpnConnectionNetworkCheckerOptions";

    public string[] NetworkCheckHosts { get; set; }
    
    public TimeSpan NetworkCheckSinglePingTimeout { get; set; }
}
