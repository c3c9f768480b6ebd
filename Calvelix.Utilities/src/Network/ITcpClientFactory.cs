namespace Calvelix.Utilities.Network;

using Sockets;

/// <summary>
/// Each call returns a new client, which the caller must dispose.
/// </summary>
public interface ITcpClientFactory
{
    /// <summary>
    ///     Creates a new TCP client.
    /// </summary>
    ITcpClient CreateClient();
}
