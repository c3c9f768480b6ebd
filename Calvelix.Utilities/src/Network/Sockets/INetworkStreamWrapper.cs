/*
 * Exposes a stream, whether data is pending, and offset-based reads.
 */
namespace Calvelix.Utilities.Network.Sockets;

using System.IO;

public interface INetworkStreamWrapper
{
    Stream Stream { get; }

    bool DataAvailable { get; }

    int Read(byte[] buffer, int offset, int count);
}
