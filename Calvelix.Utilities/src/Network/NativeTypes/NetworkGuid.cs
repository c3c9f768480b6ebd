/*
 * Sequential layout of a native GUID: a 32-bit part, two 16-bit parts, then eight bytes held
 * inline by the ByValArray.
 */
namespace Calvelix.Utilities.Network.NativeTypes;

using System.Runtime.InteropServices;

/// <remarks>
/// Reference: https://docs.microsoft.com/en-us/windows/desktop/api/iptypes/ns-iptypes-ip_adapter_addresses_lh
/// </remarks>
[StructLayout(LayoutKind.Sequential)]
internal struct NetworkGuid
{
    public readonly uint Data1;

    public readonly ushort Data2;

    public readonly ushort Data3;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public readonly byte[] Data4;
}
