namespace Calvelix.Utilities.Network.NativeTypes;

using System;
using System.Runtime.InteropServices;
using Calvelix.Utilities.Network.Adapters;

/// <summary>
/// https://docs.microsoft.com/en-us/windows/desktop/api/iptypes/ns-iptypes-ip_adapter_addresses_lh
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct IpAdapterAddresses
{
    /// <summary>
    /// If IP_ADAPTER_ADDRESSES_LH retrieves the IPv6 addresses (AF_INET6) of the host computer
    /// </summary>
    public ulong Alignment;

    /// <summary>
    /// Points to the next adapter in the native linked list, or zero at the end of the list.
    /// </summary>
    public IntPtr Next;

    [MarshalAs(UnmanagedType.LPStr)]
    public string AdapterName;

    public IntPtr FirstUnicastAddress;

    public IntPtr FirstAnycastAddress;

    public IntPtr FirstMulticastAddress;

    public IntPtr FirstDnsServerAddress;

    [MarshalAs(UnmanagedType.LPWStr)]
    public string DnsSuffix;

    [MarshalAs(UnmanagedType.LPWStr)]
    public string Description;

    [MarshalAs(UnmanagedType.LPWStr)]
    public string FriendlyName;

    /// <summary>
    /// Only the first PhysicalAddressLength bytes of this fixed 8-byte array are valid.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = NetworkAdapterConstants.MaxAddressLength)]
    public byte[] PhysicalAddress;

    public uint PhysicalAddressLength;

    /// <summary>
    /// Flags for the adapter. This member can be a combination of the values.
    ///
    /// Reference: https://docs.microsoft.com/en-us/windows/desktop/api/iptypes/ns-iptypes-ip_adapter_addresses_lh
    /// </summary>
    public uint Flags;

    public uint Mtu;

    /// <summary>
    /// values from iptypes.h (Defined constants for the MIB-II ifType)
    /// </summary>
    public IfType IfType;

    public OperationalStatus Status;

    /// <summary>
    /// Kept private but needed, because removing any field shifts every later field's offset.
    /// </summary>
    private uint Ipv6IfIndex;

    /// <summary>
    /// Typically used to identify corresponding network interface to the scope id associated with nonglobal IPv6 addresses.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public uint[] ZoneIndices;

    /// <summary>
    /// NOTE: Windows Vista or later version of Windows
    /// </summary>
    public IntPtr FirstPrefix;

    /// <summary>
    /// Field order and sizes must match the native layout exactly, or marshalling reads the wrong
    /// bytes.
    /// </summary>
    public ulong TrasmitLinkSpeed;

    public ulong ReceiveLinkSpeed;

    public IntPtr FirstWinsServerAddress;

    public IntPtr FirstGatewayAddress;

    public uint Ipv4Metric;

    public uint Ipv6Metric;

    public ulong Luid;

    /// <summary>
    /// A SOCKET_ADDRESS structure that specifies the IPv4 address of the DHCP server.
    /// </summary>
    public SocketAddress Dhcpv4Server;

    public uint CompartmentId;

    /// <summary>
    /// GUID as type NET_IF_NETWORK_GUID that specifies the network to which an interface is connected.
    /// </summary>
    public NetworkGuid NetworkGuid;

    /// <summary>
    /// NET_IF_CONNECTION_TYPE enumeration value that specifies the type of connection as dedicated, passive, or on-demand.
    /// </summary>
    public NetIfConnectionType ConnectionType;

    /// <summary>
    /// TUNNEL_TYPE enumeration value that specifies the type of tunnel when the interface is associated with a tunnel interface.
    /// </summary>
    /// <remarks>
    /// None 0
    /// Other 1
    /// Direct 2
    /// SixT04 11
    /// Isatap 13
    /// Teredo 14
    /// Iphttps 15
    /// </remarks>
    public TunnelType TunnelType;

    /// <summary>
    /// A SOCKET_ADDRESS structure that specifies the IPv6 address of the DHCP IPv6 server.
    /// </summary>
    public SocketAddress Dhcpv6Server;

    /// <summary>
    /// Unique Client Identifier (DUID) for the DHCPv6 client on an DHCPv6 enabled interface.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = NetworkAdapterConstants.MaxDhcpv6DuidLength)]
    public byte[] Dhcpv6ClientDuid;

    public uint Dhcpv6ClientDuidLength;

    public uint Dhcpv6Iaid;

    /// <summary>
    /// This field is a pointer natively; declared as uint, it does not match the pointer size in a
    /// 64-bit process.
    /// </summary>
    public uint FirstDnsSuffix;// IP_ADAPTER_DNS_SUFFIX
}
