using System.Text;
using Calvelix.Service.Application.Options;
using Calvelix.Service.Features.VpnConnection.Wireguard;
using Calvelix.Service.VPN.Wireguard.Configuration.Exceptions;
using Calvelix.ServiceContracts.VPN.Errors;
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Service.VPN.Wireguard.Configuration;

/// <summary>
/// Holds the connection's WireGuard configuration and writes it as a WireGuard config file into the
/// config folder. The tunnel takes its name, calvelix0, from the file name.
/// </summary>
public class WireGuardConfiguration : IWireGuardConfiguration
{
    private const string TunnelName = "calvelix0";

    public WireGuardConfiguration(ConfigOptions options)
    {
        ConfigPath = Path.Combine(options.ConfigFolderPath, TunnelName + ".conf");
    }

    public WireguardConfig WireguardConfig { get; private set; }

    public string ConfigPath { get; }

    public Task<string> UpdateAndSaveConfiguration(WireguardConfig conf, CancellationToken token = default)
    {
        SetConfiguration(conf);
        return SaveConfiguration(token);
    }

    public void SetConfiguration(WireguardConfig conf)
    {
        WireguardConfig = conf;
    }

    /// <summary>
    /// Throws WireGuardConfigurationException with the matching VpnErrors code when no
    /// configuration was set or when the private key, the server's public key or the endpoint is
    /// missing, and when the file cannot be written. An empty endpoint is the location's server
    /// (its first connection IP, else its IP address) on the WireGuard port.
    /// </summary>
    public async Task<string> SaveConfiguration(CancellationToken token = default)
    {
        var config = WireguardConfig
            ?? throw new WireGuardConfigurationException(VpnErrors.Wireguard.ConfigurationCreationFailed, "No WireGuard configuration was set");
        if (string.IsNullOrEmpty(config.Keypair?.Private))
        {
            throw new WireGuardConfigurationException(VpnErrors.Wireguard.ConfigurationMissingPrivateKey, "WireGuard private key is missing");
        }

        if (string.IsNullOrEmpty(config.WireguardPublicKey))
        {
            throw new WireGuardConfigurationException(VpnErrors.Wireguard.ConfigurationMissingServerPublicKey, "WireGuard server public key is missing");
        }

        var server = config.Location?.ConnectionIps?.FirstOrDefault() ?? config.Location?.IpAddress;
        var endpoint = string.IsNullOrEmpty(config.Endpoint) && !string.IsNullOrEmpty(server) ? $"{server}:{WireguardPortConstants.WireGuard}" : config.Endpoint;
        if (string.IsNullOrEmpty(endpoint))
        {
            throw new WireGuardConfigurationException(VpnErrors.Wireguard.ConfigurationMissingServerEndpoint, "WireGuard server endpoint is missing");
        }

        var content = new StringBuilder()
            .AppendLine("[Interface]")
            .AppendLine($"PrivateKey = {config.Keypair.Private}");
        if (!string.IsNullOrEmpty(config.Address))
        {
            content.AppendLine($"Address = {config.Address}");
        }
        if (!string.IsNullOrEmpty(config.Dns))
        {
            content.AppendLine($"DNS = {config.Dns}");
        }

        content.AppendLine()
            .AppendLine("[Peer]")
            .AppendLine($"PublicKey = {config.WireguardPublicKey}")
            .AppendLine($"AllowedIPs = {(string.IsNullOrEmpty(config.AllowedIps) ? "0.0.0.0/0" : config.AllowedIps)}")
            .AppendLine($"Endpoint = {endpoint}");

        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath)!);
            await File.WriteAllTextAsync(ConfigPath, content.ToString(), token);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            throw new WireGuardConfigurationException(VpnErrors.Wireguard.ConfigurationCreationFailed, "Failed to write the WireGuard configuration", e);
        }

        return ConfigPath;
    }

    public void DeleteConfiguration()
    {
        if (File.Exists(ConfigPath))
        {
            File.Delete(ConfigPath);
        }
    }
}
