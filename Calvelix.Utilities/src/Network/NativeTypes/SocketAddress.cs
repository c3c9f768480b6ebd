namespace Calvelix.Utilities.Network.NativeTypes;

using System.Runtime.InteropServices;

/// <remarks>
/// Reference: https://docs.microsoft.com/en-us/windows/desktop/api/ws2def/ns-ws2def-socket_address
/// </remarks>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
internal struct SocketAddress
{
    /// <summary>
    /// AF_INET or AF_INET6
    /// </summary>
    public ushort Family;

    /// <summary>
    /// The 14-byte data array together with the 2-byte family makes a 16-byte block.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
    public byte[] Data;
}
