/*
 * An IPv4 address and a port that Map turns into the native socket-address struct, which is sent
 * as a whitelisted IP during adapter rebinding.
 */
using System.Net;
using Calvelix.SplitTunnel.Native.Structs;

namespace Calvelix.SplitTunnel.Models;

public class SharkDivertIpAddress
{
    private byte[] IpV4 { get; }
    private short Port { get; }

    /// <param name="ipV4">Byte array in reverse order of string representation. Example IP: "127.0.0.1", byte array: { 1, 0, 0, 127 }</param>
    public SharkDivertIpAddress(byte[] ipV4, short port = 0)
    {
        IpV4 = ipV4;
        Port = port;
    }

    public SocketAddressInet Map()
    {
        // The length is checked only here, not in the constructor. A bad array therefore fails
        // inside the driver transaction and gets it aborted.
        if (IpV4.Length != 4)
            throw new ArgumentException("IPV4 must be 4 bytes long.");

        // The port is byte-swapped on a little-endian host, so 443 (0x01BB) becomes 0xBB01.
        // BitConverter reads the address in machine order and the field stores it the same way, so
        // the four array bytes land in sin_addr in array order.
        return new SocketAddressInet
        {
            si_family = 2,
            Ipv4 = new SocketAddressIn
            {
                sin_family = 2,
                sin_port = (ushort)IPAddress.HostToNetworkOrder(Port),
                sin_addr = BitConverter.ToUInt32(IpV4, 0)
            }
        };
    }
}
