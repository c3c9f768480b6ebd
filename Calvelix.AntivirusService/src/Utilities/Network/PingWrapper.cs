using System.Net.NetworkInformation;

namespace Calvelix.Utilities.Network;

/// <summary>
/// IPing over System.Net.NetworkInformation.Ping. Its namespace is 026's (Calvelix.Utilities.Network,
/// where IPing stands with no implementation); it stands here until 026 holds it.
/// </summary>
public class PingWrapper : IPing
{
    public async Task<IPStatus> SendPing(string address, TimeSpan timeout)
    {
        using var ping = new System.Net.NetworkInformation.Ping();
        var reply = await ping.SendPingAsync(address, timeout);
        return reply.Status;
    }

    /// <summary>
    /// False instead of an exception when the address cannot be resolved or pinging fails.
    /// </summary>
    public async Task<bool> TrySendPing(string address, TimeSpan timeout)
    {
        try
        {
            return await SendPing(address, timeout) == IPStatus.Success;
        }
        catch (Exception exception) when (exception is PingException or System.Net.Sockets.SocketException or InvalidOperationException)
        {
            return false;
        }
    }
}
