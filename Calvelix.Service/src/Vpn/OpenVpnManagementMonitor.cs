using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Vpn
{
    /// <summary>
    /// Follows a session's management messages. WatchAsync returns when OpenVPN closes the channel
    /// (the process is ending) and throws when the token is cancelled.
    /// </summary>
    internal class OpenVpnManagementMonitor
    {
        public async Task WatchAsync(OpenVpnManagementMessageCallbackHandler handler, CancellationToken token)
        {
            try
            {
                await handler.RunAsync(token).ConfigureAwait(false);
            }
            catch (IOException) when (!token.IsCancellationRequested)
            {
                // A reset connection ends the session like a closed one.
            }
        }
    }
}
