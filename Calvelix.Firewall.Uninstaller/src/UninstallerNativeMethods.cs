/*
 * Removes firewall filters named by seven GUID, name and description triples through one native
 * export, loaded from a library chosen by architecture. RemoveFirewallFilters copies the GUIDs
 * into locals and hands a RemoveAllFilters call to RetryPolicy.Retry, with a callback that logs
 * exception messages. RemoveAllFilters picks the import that matches the process architecture,
 * calls it synchronously, and logs any return code that IsErrorCode rejects. Log messages from the
 * native side come back through the Logger delegate into the DataLog logger.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities;
using Calvelix.Utilities.Firewall;

namespace Calvelix.Firewall.Uninstaller
{
    internal static class UninstallerNativeMethods
    {
        /// <summary>
        /// This is fully qualified because the nested Logger delegate below hides NLog's Logger
        /// type inside this class.
        /// </summary>
        private static readonly NLog.Logger _dataLog = LogManager.GetLogger("DataLog");
        /// <summary>
        /// The delegate sits in a static field so the one handed to native code stays referenced
        /// for the life of the process and is not collected while native code may still call it. It
        /// forwards each message to DataLog at Error level.
        /// </summary>
        private static readonly Logger _loggerDelegate = str => _dataLog.Error(str);
        /// <summary>
        /// This is the signature of the callback handed to the native export for its log messages.
        /// </summary>
        public delegate void Logger(string str);

        /// <summary>
        /// The three imports share one entry point and parameter list and differ only in the
        /// library path. A library is bound on its first call, so only the one for the branch taken
        /// gets loaded. Each GUID is passed by ref, and each name and description goes as a
        /// null-terminated UTF-16 string.
        /// </summary>
        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RemoveAllFilters")]
        private static extern int RemoveAllFilters_x86(
            ref Guid fwGuid, [MarshalAs(UnmanagedType.LPWStr), In] string fwName, [MarshalAs(UnmanagedType.LPWStr), In] string fwDesc,
            ref Guid lnGuid, [MarshalAs(UnmanagedType.LPWStr), In] string lnName, [MarshalAs(UnmanagedType.LPWStr), In] string lnDesc,
            ref Guid lmnGuid, [MarshalAs(UnmanagedType.LPWStr), In] string lmnName, [MarshalAs(UnmanagedType.LPWStr), In] string lmnDesc,
            ref Guid dnsLeakGuid, [MarshalAs(UnmanagedType.LPWStr), In] string dnsleakName, [MarshalAs(UnmanagedType.LPWStr), In] string dnsLeakDesc,
            ref Guid ifaceLeakGuid, [MarshalAs(UnmanagedType.LPWStr), In] string ifaceLeakName, [MarshalAs(UnmanagedType.LPWStr), In] string ifaceLeakDesc,
            ref Guid staticFwGuid, [MarshalAs(UnmanagedType.LPWStr), In] string staticFwName, [MarshalAs(UnmanagedType.LPWStr), In] string staticFwDesc,
            ref Guid ksGuid, [MarshalAs(UnmanagedType.LPWStr), In] string ksName, [MarshalAs(UnmanagedType.LPWStr), In] string ksDesc,
            Logger logger
            );

        /// <summary>
        /// The 64-bit build of the same export, used when the process runs as X64.
        /// </summary>
        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RemoveAllFilters")]
        private static extern int RemoveAllFilters_x64(
            ref Guid fwGuid, [MarshalAs(UnmanagedType.LPWStr), In] string fwName, [MarshalAs(UnmanagedType.LPWStr), In] string fwDesc,
            ref Guid lnGuid, [MarshalAs(UnmanagedType.LPWStr), In] string lnName, [MarshalAs(UnmanagedType.LPWStr), In] string lnDesc,
            ref Guid lmnGuid, [MarshalAs(UnmanagedType.LPWStr), In] string lmnName, [MarshalAs(UnmanagedType.LPWStr), In] string lmnDesc,
            ref Guid dnsLeakGuid, [MarshalAs(UnmanagedType.LPWStr), In] string dnsleakName, [MarshalAs(UnmanagedType.LPWStr), In] string dnsLeakDesc,
            ref Guid ifaceLeakGuid, [MarshalAs(UnmanagedType.LPWStr), In] string ifaceLeakName, [MarshalAs(UnmanagedType.LPWStr), In] string ifaceLeakDesc,
            ref Guid staticFwGuid, [MarshalAs(UnmanagedType.LPWStr), In] string staticFwName, [MarshalAs(UnmanagedType.LPWStr), In] string staticFwDesc,
            ref Guid ksGuid, [MarshalAs(UnmanagedType.LPWStr), In] string ksName, [MarshalAs(UnmanagedType.LPWStr), In] string ksDesc,
            Logger logger
            );

        /// <summary>
        /// The Arm64 build of the same export.
        /// </summary>
        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RemoveAllFilters")]
        private static extern int RemoveAllFilters_Arm64(
            ref Guid fwGuid, [MarshalAs(UnmanagedType.LPWStr), In] string fwName, [MarshalAs(UnmanagedType.LPWStr), In] string fwDesc,
            ref Guid lnGuid, [MarshalAs(UnmanagedType.LPWStr), In] string lnName, [MarshalAs(UnmanagedType.LPWStr), In] string lnDesc,
            ref Guid lmnGuid, [MarshalAs(UnmanagedType.LPWStr), In] string lmnName, [MarshalAs(UnmanagedType.LPWStr), In] string lmnDesc,
            ref Guid dnsLeakGuid, [MarshalAs(UnmanagedType.LPWStr), In] string dnsleakName, [MarshalAs(UnmanagedType.LPWStr), In] string dnsLeakDesc,
            ref Guid ifaceLeakGuid, [MarshalAs(UnmanagedType.LPWStr), In] string ifaceLeakName, [MarshalAs(UnmanagedType.LPWStr), In] string ifaceLeakDesc,
            ref Guid staticFwGuid, [MarshalAs(UnmanagedType.LPWStr), In] string staticFwName, [MarshalAs(UnmanagedType.LPWStr), In] string staticFwDesc,
            ref Guid ksGuid, [MarshalAs(UnmanagedType.LPWStr), In] string ksName, [MarshalAs(UnmanagedType.LPWStr), In] string ksDesc,
            Logger logger
            );

        /// <summary>
        /// The seven parameters are positional and map onto the native triples in declaration
        /// order. Swapping two arguments still compiles, since they share a type, but it passes the
        /// wrong identity.
        /// </summary>
        public static async Task RemoveFirewallFilters(
            FirewallLayerInfo firewallIdentity,
            FirewallLayerInfo localNetworkIdentity,
            FirewallLayerInfo maliciousLocalNetworkIdentity,
            FirewallLayerInfo dnsLeakIdentity,
            FirewallLayerInfo interfaceLeakIdentity,
            FirewallLayerInfo staticFirewallIdentity,
            FirewallLayerInfo staticKillSwitchIdentity)
        {
            // Guid is a struct, so each one is copied into a local. The lambda below captures
            // these locals and passes them by ref. Any change the native side makes lands in the
            // copies, not in the FirewallLayerInfo values.
            var calvelixFirewallGuid = firewallIdentity.Guid;
            var localNetworkVisibilityGuid = localNetworkIdentity.Guid;
            var maliciousLocalNetworkGuid = maliciousLocalNetworkIdentity.Guid;
            var calvelixDNSLeakProtectionGuid = dnsLeakIdentity.Guid;
            var calvelixInterfaceLeakProtection = interfaceLeakIdentity.Guid;
            var calvelixStaticFirewallGuid = staticFirewallIdentity.Guid;
            var calvelixKillSwitchGuid = staticKillSwitchIdentity.Guid;
            // The lambda goes to RetryPolicy.Retry along with 5 and an exception callback.
            // RemoveAllFilters logs bad return codes itself instead of throwing. Only exceptions
            // raised by the call itself, such as a library that cannot be loaded, reach the
            // callback.
            await RetryPolicy.Retry(() =>
                RemoveAllFilters(ref calvelixFirewallGuid, firewallIdentity.Name, firewallIdentity.Description,
                    ref localNetworkVisibilityGuid, localNetworkIdentity.Name, localNetworkIdentity.Description,
                    ref maliciousLocalNetworkGuid, maliciousLocalNetworkIdentity.Name, maliciousLocalNetworkIdentity.Description,
                    ref calvelixDNSLeakProtectionGuid, dnsLeakIdentity.Name, dnsLeakIdentity.Description,
                    ref calvelixInterfaceLeakProtection, interfaceLeakIdentity.Name, interfaceLeakIdentity.Description,
                    ref calvelixStaticFirewallGuid, staticFirewallIdentity.Name, staticFirewallIdentity.Description,
                    ref calvelixKillSwitchGuid, staticKillSwitchIdentity.Name, staticKillSwitchIdentity.Description,
                    _loggerDelegate)
            , 5, ex =>
            {
                // Only the exception message is logged, not its type or stack trace.
                _dataLog.Error("Something went wrong trying remove firewall filters with exception: " + ex.Message);
            });
        }

        /// <summary>
        /// Dispatches to the import that matches RuntimeInformation.ProcessArchitecture and runs it
        /// synchronously. The Task it returns is already completed.
        /// </summary>
        private static Task RemoveAllFilters(
            ref Guid fwGuid, string fwName, string fwDesc,
            ref Guid lnGuid, string lnName, string lnDesc,
            ref Guid lmnGuid, string lmnName, string lmnDesc,
            ref Guid dnsLeakGuid, string dnsleakName, string dnsLeakDesc,
            ref Guid ifaceLeakGuid, string ifaceLeakName, string ifaceLeakDesc,
            ref Guid staticFwGuid, string staticFwName, string staticFwDesc,
            ref Guid ksGuid, string ksName, string ksDesc,
            Logger logger
            )
        {
            // The value starts at 0, which IsErrorCode accepts, so any branch that skips the
            // native call reports success.
            var result = 0;
            // ProcessArchitecture reflects the running process, not the operating system, so a
            // 32-bit process on 64-bit Windows takes the X86 branch.
            switch (RuntimeInformation.ProcessArchitecture)
            {
                case Architecture.X86:
                    result = RemoveAllFilters_x86(ref fwGuid, fwName, fwDesc,
                        ref lnGuid, lnName, lnDesc,
                        ref lmnGuid, lmnName, lmnDesc,
                        ref dnsLeakGuid, dnsleakName, dnsLeakDesc,
                        ref ifaceLeakGuid, ifaceLeakName, ifaceLeakDesc,
                        ref staticFwGuid, staticFwName, staticFwDesc,
                        ref ksGuid, ksName, ksDesc,
                        logger);
                    break;
                case Architecture.X64:
                    result = RemoveAllFilters_x64(ref fwGuid, fwName, fwDesc,
                        ref lnGuid, lnName, lnDesc,
                        ref lmnGuid, lmnName, lmnDesc,
                        ref dnsLeakGuid, dnsleakName, dnsLeakDesc,
                        ref ifaceLeakGuid, ifaceLeakName, ifaceLeakDesc,
                        ref staticFwGuid, staticFwName, staticFwDesc,
                        ref ksGuid, ksName, ksDesc,
                        logger);
                    break;
                case Architecture.Arm64:
                    result = RemoveAllFilters_Arm64(ref fwGuid, fwName, fwDesc,
                        ref lnGuid, lnName, lnDesc,
                        ref lmnGuid, lmnName, lmnDesc,
                        ref dnsLeakGuid, dnsleakName, dnsLeakDesc,
                        ref ifaceLeakGuid, ifaceLeakName, ifaceLeakDesc,
                        ref staticFwGuid, staticFwName, staticFwDesc,
                        ref ksGuid, ksName, ksDesc,
                        logger);
                    break;
                // These architectures make no native call, so result stays 0 and nothing is
                // logged. For example, on Arm the method returns at once without calling any
                // library, and the retry sees success.
                case Architecture.Arm:
                case Architecture.Wasm:
                case Architecture.S390x:
                case Architecture.LoongArch64:
                case Architecture.Armv6:
                case Architecture.Ppc64le:
                    break;
                // Any architecture value not named above falls back to the 32-bit library.
                default:
                    result = RemoveAllFilters_x86(ref fwGuid, fwName, fwDesc,
                        ref lnGuid, lnName, lnDesc,
                        ref lmnGuid, lmnName, lmnDesc,
                        ref dnsLeakGuid, dnsleakName, dnsLeakDesc,
                        ref ifaceLeakGuid, ifaceLeakName, ifaceLeakDesc,
                        ref staticFwGuid, staticFwName, staticFwDesc,
                        ref ksGuid, ksName, ksDesc,
                        logger);
                    break;
            }

            // Failure is only logged and no exception is raised, so callers cannot tell from the
            // returned Task whether removal succeeded.
            if (IsErrorCode(result))
            {
                _dataLog.Error($"Failed to remove Calvelix firewall with code: {result}");
            }

            // The Task is already complete because all the work happened synchronously above.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Treats 0, 901 and 902 as success and every other value as an error. For example, 901
        /// gives false and is not logged, while 5 gives true and is logged with its code.
        /// </summary>
        private static bool IsErrorCode(int code)
            => code is not (0
                or 901
                or 902);
    }
}
