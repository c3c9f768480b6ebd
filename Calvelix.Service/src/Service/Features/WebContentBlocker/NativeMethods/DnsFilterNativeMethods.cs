/*
 * Declares the native DNS filter library's entry points, its option structs and a logger callback
 * type, all using the cdecl calling convention. StartListener takes both option structs by
 * reference together with a logger delegate. The set functions each change one value, and
 * StopListener, GetStatus and ClearCache take no arguments.
 */
using System.Runtime.InteropServices;

namespace Calvelix.Service.Features.WebContentBlocker.NativeMethods;

// ReSharper disable once InconsistentNaming
public static class DnsFilterNativeMethods
{
    private const string DllNameX64 = "dns-filter.dll";

    /// <summary>
    /// Field order and types must match the native struct, because a C# struct is laid out
    /// sequentially by default and marshalled field by field.
    /// </summary>
    public struct ResolveOptions
    {
        /// <summary>
        /// Marshalled as a pointer to a null-terminated UTF-16 string.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)] public string resolver_address;

        public int resolver_timeout;
    }

    public struct FilterOptions
    {
        [MarshalAs(UnmanagedType.LPWStr)] public string server_url;

        [MarshalAs(UnmanagedType.LPWStr)] public string server_name;

        public int cache_unused_entry_ttl;

        public uint blocked_entry_ttl;

        public int server_timeout;

        [MarshalAs(UnmanagedType.LPWStr)] public string credentials;

        /// <summary>
        /// Holds all category flags in one 64-bit value, the same type that SetCategories takes.
        /// </summary>
        public ulong categories;
    }

    /// <summary>
    /// The native side calls this with a level and a raw message pointer, which the handler must
    /// marshal itself. The delegate given to StartListener must stay referenced while the listener
    /// runs, or the garbage collector can free it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void LoggerFunction(int level, IntPtr message);

    [DllImport(DllNameX64, EntryPoint = "stopListener", CallingConvention = CallingConvention.Cdecl)]
    internal static extern sbyte StopListener();

    [DllImport(DllNameX64, EntryPoint = "listenerStatus", CallingConvention = CallingConvention.Cdecl)]
    internal static extern sbyte GetStatus();

    [DllImport(DllNameX64, EntryPoint = "startListener", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int StartListener([MarshalAs(UnmanagedType.LPWStr)] string listenAddress, ref ResolveOptions dnsOpts, ref FilterOptions filterOpts, LoggerFunction loggerFn);

    [DllImport(DllNameX64, EntryPoint = "setDNSFilterCategories", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int SetCategories(ulong categories);

    [DllImport(DllNameX64, EntryPoint = "setDNSFilterCredentials", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int SetCredentials([MarshalAs(UnmanagedType.LPWStr)] string credentials);

    [DllImport(DllNameX64, EntryPoint = "setDNSFilterServerTimeout", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int SetDnsFilterServerTimeout(int timeout);

    [DllImport(DllNameX64, EntryPoint = "invalidateDNSFilterCache", CallingConvention = CallingConvention.Cdecl)]
    internal static extern void ClearCache();

    [DllImport(DllNameX64, EntryPoint = "setResolverAddress", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int SetResolverAddress([MarshalAs(UnmanagedType.LPWStr)] string resolverAddress);

    [DllImport(DllNameX64, EntryPoint = "setResolverTimeout", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int SetResolverTimeout(int timeout);
}
