/*
 * Attempts to log the config found at a path; the call can be cancelled.
 */
namespace Calvelix.Service.Features.VpnConnection.Wireguard.Configuration
{
    public interface IWireGuardConfigLogger
    {
        Task TryLogConfig(string configPath, CancellationToken token = default);
    }
}
