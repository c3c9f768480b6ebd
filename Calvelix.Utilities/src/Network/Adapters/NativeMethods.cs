/*
 * P/Invoke binding for iphlpapi's GetAdaptersAddresses: the caller supplies a buffer pointer and
 * its length by ref, and the call reports BufferOverflow when that buffer is too small.
 */
namespace Calvelix.Utilities.Network.Adapters;

using System.Runtime.InteropServices;
using NativeTypes;

/// <summary>
/// Reference: https://docs.microsoft.com/en-us/windows/desktop/api/iphlpapi/nf-iphlpapi-getadaptersaddresses
/// </summary>
internal static class NativeMethods
{
    [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersAddresses")]
    public static extern AdapterRetrievalResult GetAdaptersAddresses(
        uint family,      // IN
        uint flags,       // IN
        IntPtr reserved,  // IN.
        IntPtr pAdapterAddresses, // OUT.
        ref uint pOutBufLen); // OUT.
}
