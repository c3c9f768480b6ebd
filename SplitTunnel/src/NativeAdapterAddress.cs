/*
 * Passed by ref to the native enable call; sequential layout keeps Ipv4 before Ipv6 in memory.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct NativeAdapterAddress
{
    public uint Ipv4;
    public ulong Ipv6;

    public NativeAdapterAddress(uint ipv4, ulong ipv6)
    {
        this.Ipv4 = ipv4;
        this.Ipv6 = ipv6;
    }
}
