using System.Runtime.InteropServices;

namespace Calvelix.SplitTunnel.Native.Structs
{
    /// <summary>
    /// Sequential layout keeps field order as declared so the struct lines up with the native
    /// sockaddr_in shape; reordering fields breaks marshalling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SocketAddressIn
    {
        /**
         * IPv4 Family Code.
         */
        public short sin_family;

        /**
         * IPv4 Port.
         */
        public ushort sin_port;

        /**
         * IPv4 Address.
         */
        public uint sin_addr;

    }

    /// <summary>
    /// sin6_addr is a fixed 16-byte buffer held inline, so the struct holds no object field and
    /// can share offset 0 with the IPv4 form in SocketAddressInet.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct SocketAddressInV6
    {
        /**
         * IPv6 Family Code.
         */
        public short sin6_family;

        /**
         * IPv6 Port.
         */
        public ushort sin6_port;

        /**
         * IPv6 Traffic Class and Flow Information.
         */
        public uint sin6_flowinfo;

        /**
         * IPv6 Address.
         */
        public fixed byte sin6_addr[16];

        /**
         * IPv6 SCOPE Identifier List.
         */
        public uint sin6_scope_id;

    }

    /// <summary>
    /// A union, as the native SOCKADDR_INET: both address forms overlap at offset 0, and si_family
    /// is the family field of whichever one is held.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct SocketAddressInet
    {
        /**
         * Address Family Code.
         *
         * Used to differentiate between different address structure types.
         */
        [FieldOffset(0)]
        public short si_family;

        /**
         * IPv4 socket address structure.
         *
         * Used when accessing IPv4 network addresses.
         */
        [FieldOffset(0)]
        public SocketAddressIn Ipv4;

        /**
         * IPv6 socket address structure.
         *
         * Used when accessing IPv6 network addresses.
         */
        [FieldOffset(0)]
        public SocketAddressInV6 Ipv6;
    }
}
