using System.Text;
using NLog;
using Calvelix.Service.Application.Options;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;

namespace Calvelix.Service.VPN.OpenVPN;

/// <summary>
/// Writes one OpenVPN client config file per entry into the config folder and returns its path.
/// The file gets the Offline, Temporary and Hidden attributes, which the connection manager checks
/// before it starts OpenVPN.
/// </summary>
public class OpenVpnConfig : IOpenVpnConfig
{
    private const string ConfigExtension = ".ovpn";

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly ConfigOptions _options;

    public OpenVpnConfig(ConfigOptions options)
    {
        _options = options;
    }

    public async Task<string> Generate(OpenVpnEntry connection)
    {
        var content = new StringBuilder()
            .AppendLine("client")
            .AppendLine("dev tun")
            .AppendLine($"proto {connection.Protocol.ToLowerInvariant()}")
            .AppendLine($"remote {connection.Host} {connection.Port}")
            .AppendLine("nobind")
            .AppendLine("persist-key")
            .AppendLine("auth-user-pass")
            .AppendLine("auth-nocache")
            .AppendLine("remote-cert-tls server")
            .AppendLine("verb 3");
        // One DNS line per host. An empty DnsHosts adds none.
        foreach (var dnsHost in connection.DnsHosts)
        {
            content.AppendLine($"dhcp-option DNS {dnsHost}");
        }

        Directory.CreateDirectory(_options.ConfigFolderPath);
        // Each call writes a new file named by a fresh GUID in "N" form (32 hex digits, no
        // dashes), so earlier files stay until DeleteOpenVpnConfigFilesSafely runs.
        var path = Path.Combine(_options.ConfigFolderPath, Guid.NewGuid().ToString("N") + ConfigExtension);
        await File.WriteAllTextAsync(path, content.ToString());
        File.SetAttributes(path, FileAttributes.Offline | FileAttributes.Temporary | FileAttributes.Hidden);

        return path;
    }

    public void DeleteOpenVpnConfigFilesSafely()
    {
        // An IO or access error ends the loop, so files after the failing one remain, and the
        // failure is only logged.
        try
        {
            if (!Directory.Exists(_options.ConfigFolderPath))
            {
                return;
            }

            // Only .ovpn files directly in the folder are removed. Subfolders and other files
            // stay.
            foreach (var file in Directory.GetFiles(_options.ConfigFolderPath, "*" + ConfigExtension))
            {
                // Clears the attributes set in Generate before the file is deleted.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            _logger.Warn(e, "Failed to delete OpenVPN config files");
        }
    }
}
