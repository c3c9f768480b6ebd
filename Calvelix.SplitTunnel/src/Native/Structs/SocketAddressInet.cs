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
    /// sin6_addr must hold exactly 16 bytes when marshalled, because ByValArray with SizeConst
    /// copies a fixed 16 bytes inline.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SocketAddressInV6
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
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] sin6_addr;

        /**
         * IPv6 SCOPE Identifier List.
         */
        public uint sin6_scope_id;

    }

    /// <summary>
    /// Both address forms are laid out side by side rather than overlapped, so si_family tells the
    /// native side which one to read, and the unused one still takes up space.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SocketAddressInet
    {
        /**
         * Address Family Code.
         *
         * Used to differentiate between different address structure types.
         */
        public short si_family;

        /**
         * IPv4 socket address structure.
         *
         * Used when accessing IPv4 network addresses.
         */
        public SocketAddressIn Ipv4;

        /**
         * IPv6 socket address structure.
         *
         * Used when accessing IPv6 network addresses.
         */
        public SocketAddressInV6 Ipv6;
    }
}
