/*
 * Sequential-layout pair of IPv4 and IPv6 values, passed by ref to the driver's enable calls.
 */
using System.Runtime.InteropServices;

namespace Calvelix.SplitTunnel.Native.Structs;

[StructLayout(LayoutKind.Sequential)]
internal struct NDivert_BindAddress
{
	public uint ipv4;
	public ulong ipv6;
	
	public NDivert_BindAddress(uint ipv4, ulong ipv6)
	{
		this.ipv4 = ipv4;
		this.ipv6 = ipv6;
	}
}
