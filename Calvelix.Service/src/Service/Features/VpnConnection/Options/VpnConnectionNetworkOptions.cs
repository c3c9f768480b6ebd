/*
 * Network-check settings from the "vpnConnectionNetworkOptions" section: ping hosts with a
 * per-ping timeout, a check interval, and separate HTTP check hosts.
 */
namespace Calvelix.Service.Features.VpnConnection.Options;

public class VpnConnectionNetworkOptions
{
    public const string ConfigurationSection = "vpnConnectionNetworkOptions";
    
    public string[] NetworkCheckHosts { get; set; }
    
    public TimeSpan NetworkCheckInterval { get; set; }
    
    public TimeSpan NetworkCheckSinglePingTimeout { get; set; }
    
    public string[] HttpNetworkCheckHosts { get; set; }
}
