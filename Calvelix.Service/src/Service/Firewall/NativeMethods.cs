/*
 * Bridges the service to a native firewall library that ships in three builds, one per processor
 * architecture, and gives each native operation one managed entry point. Each public method reads
 * RuntimeInformation.ProcessArchitecture and forwards its arguments to the matching extern
 * declaration. Every public method except Initialize falls back to the 32-bit build for any
 * architecture other than x86, x64 and Arm64. Internet blocking, leak protection and bypass-list
 * updates go through TryDoJobWithRetries, which runs them one at a time under a single lock and
 * tries again, up to five attempts, when the native call raises an access violation. Initialize
 * has its own five-attempt loop. Native code writes its log lines through the Logger callback
 * delegate, and string arrays cross the boundary as pointer arrays with a separate count.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using NLog;

namespace Calvelix.Service.Firewall
{
    /// <summary>
    /// Holds no instance state; the two static fields below are shared by every caller in the
    /// process.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Receives the retry messages from TryDoJobWithRetries and TryDoInitializeWithRetries.
        /// GetCurrentClassLogger names it after this class, so its output can be filtered by that
        /// name.
        /// </summary>
        private static readonly NLog.Logger _dataLog = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Monitor object held for the whole of TryDoJobWithRetries, every retry included, so at
        /// most one of the five wrapped native operations runs at a time. The local-network
        /// methods, IsInternetDisabled and Initialize do not take it.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Callback type handed to the native library so it can write log lines through managed
        /// code. It has no UnmanagedFunctionPointer attribute, so it is marshalled with the
        /// platform default calling convention, which is StdCall on 32-bit Windows. The marshaller
        /// keeps the delegate alive only for the call that receives it. If the native side keeps
        /// the pointer for later use, the caller must hold a reference to the same delegate object.
        /// </summary>
        public delegate void Logger(string message);

        /// <summary>
        /// Returns the native answer directly. The bool is marshalled from the default 4-byte Win32
        /// BOOL, so any nonzero native value reads as true.
        /// </summary>
        public static bool IsLocalNetworkEnabled()
        {
            // The architecture of the running process, not of the operating system, picks the DLL.
            // A 32-bit process on 64-bit Windows reports X86 and loads the x32 build.
            return RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X86 => IsLocalNetworkEnabled_x86(),
                Architecture.X64 => IsLocalNetworkEnabled_x64(),
                Architecture.Arm64 => IsLocalNetworkEnabled_Arm64(),
                _ => IsLocalNetworkEnabled_x86(),
            };
        }

        /// <summary>
        /// Called directly, without the lock or retries, so an access violation from the native
        /// side is not caught here. The int result passes through unchanged.
        /// </summary>
        public static int DisableLocalNetwork(Logger appLogger)
        {
            return RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X86 => DisableLocalNetwork_x86(appLogger),
                Architecture.X64 => DisableLocalNetwork_x64(appLogger),
                Architecture.Arm64 => DisableLocalNetwork_Arm64(appLogger),
                _ => DisableLocalNetwork_x86(appLogger),
            };
        }

        /// <summary>
        /// appStrings and servicesAppGuids share appCount as their length, and serviceGuids and
        /// serviceDirections share serviceCount. The arrays reach native code as pointers with no
        /// length of their own, so each count must not exceed the length of the arrays it covers.
        /// </summary>
        public static int DisableMaliciousLocalNetwork(NativeMethods.Logger logger, string[] appStrings, string[] servicesAppGuids, int appCount,
            string[] serviceGuids, int[] serviceDirections, int serviceCount)
        {
            // The same seven arguments are forwarded in the same order to every build; only the
            // DLL behind the call changes.
            return RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X86 => DisableMaliciousLocalNetwork_x86(logger, appStrings, servicesAppGuids, appCount, serviceGuids, serviceDirections, serviceCount),
                Architecture.X64 => DisableMaliciousLocalNetwork_x64(logger, appStrings, servicesAppGuids, appCount, serviceGuids, serviceDirections, serviceCount),
                Architecture.Arm64 => DisableMaliciousLocalNetwork_Arm64(logger, appStrings, servicesAppGuids, appCount, serviceGuids, serviceDirections, serviceCount),
                _ => DisableMaliciousLocalNetwork_x86(logger, appStrings, servicesAppGuids, appCount, serviceGuids, serviceDirections, serviceCount),
            };
        }
        
        /// <summary>
        /// Like the other local-network calls, it bypasses TryDoJobWithRetries, so concurrent calls
        /// are not serialized here.
        /// </summary>
        public static int EnableLocalNetwork()
        {
            return RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X86 => EnableLocalNetwork_x86(),
                Architecture.X64 => EnableLocalNetwork_x64(),
                Architecture.Arm64 => EnableLocalNetwork_Arm64(),
                _ => EnableLocalNetwork_x86(),
            };
        }
        
        public static int EnableMaliciousLocalNetwork()
        {
            // Takes no arguments, so nothing from the earlier DisableMaliciousLocalNetwork call is
            // passed back in.
            return RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X86 => EnableMaliciousLocalNetwork_x86(),
                Architecture.X64 => EnableMaliciousLocalNetwork_x64(),
                Architecture.Arm64 => EnableMaliciousLocalNetwork_Arm64(),
                _ => EnableMaliciousLocalNetwork_x86(),
            };
        }

        /// <summary>
        /// The native result is an int, and only the value 1 maps to true; a return of 0, 2 or -1
        /// all give false. This call is not wrapped in retries or the lock.
        /// </summary>
        public static bool IsInternetDisabled()
        {
            return RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X64 => IsInternetDisabled_x64() == 1,
                Architecture.Arm64 => IsInternetDisabled_Arm64() == 1,
                Architecture.X86 => IsInternetDisabled_x86() == 1,
                _ => IsInternetDisabled_x86() == 1,
            };
        }

        /// <summary>
        /// appStrings are marshalled as UTF-16 (LPWStr) while ipStrings go as 8-bit ANSI strings
        /// (LPStr), so the two lists arrive in different encodings on the native side. The port
        /// argument is fixed to 11111 on every architecture and is not taken from the caller. If
        /// all five attempts raise an access violation, the method returns 0.
        /// </summary>
        public static int DisableInternet(int protocol, string[] appStrings, int appCount, string[] ipStrings, int ipCount, Logger logger)
        {
            // The architecture switch sits inside the lambda, so it is evaluated again on each
            // retry. nameof supplies the label used in the retry log line.
            return TryDoJobWithRetries(() => RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X86 => DisableInternet_x86(protocol, appStrings, appCount, ipStrings, ipCount, 11111, logger),
                Architecture.X64 => DisableInternet_x64(protocol, appStrings, appCount, ipStrings, ipCount, 11111, logger),
                Architecture.Arm64 => DisableInternet_Arm64(protocol, appStrings, appCount, ipStrings, ipCount, 11111, logger),
                _ => DisableInternet_x86(protocol, appStrings, appCount, ipStrings, ipCount, 11111, logger),
            }, nameof(DisableInternet));
        }

        /// <summary>
        /// Retried and serialized through TryDoJobWithRetries, so it cannot run while
        /// DisableInternet or a leak-protection call holds the lock.
        /// </summary>
        public static int EnableInternet()
        {
            return TryDoJobWithRetries(() => RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X86 => EnableInternet_x86(),
                Architecture.X64 => EnableInternet_x64(),
                Architecture.Arm64 => EnableInternet_Arm64(),
                _ => EnableInternet_x86(),
            }, nameof(EnableInternet));
        }

        /// <summary>
        /// Calls the native export UnprotectVpnTraffic. The managed name differs from the export
        /// name, so search for the EntryPoint value when tracing into native code.
        /// </summary>
        public static int DisableCalvelixLeakProtection()
        {
            return TryDoJobWithRetries(() => RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X86 => DisableCalvelixLeakProtection_x86(),
                Architecture.X64 => DisableCalvelixLeakProtection_x64(),
                Architecture.Arm64 => DisableCalvelixLeakProtection_Arm64(),
                _ => DisableCalvelixLeakProtection_x86(),
            }, nameof(DisableCalvelixLeakProtection));
        }

        /// <summary>
        /// Each string array is followed by its own count, giving four array and count pairs:
        /// strings, bypassedIps, reverseSplitTunnelApps and whitelistedDnsIps. host is a single
        /// string sent as UTF-16 because the import declares CharSet.Unicode. The native export
        /// reached is ProtectVpnTraffic, through the EnableVpnLeakProtection declarations.
        /// </summary>
        public static int EnableCalvelixLeakProtection(int protocol, string host,
        string[] strings, int count,
        string[] bypassedIps, int bypassedIpsCount,
        string[] reverseSplitTunnelApps, int reverseSplitTunnelAppsCount,
        string[] whitelistedDnsIps, int whitelistedDnsIpsCount,
        Logger logger)
        {
            // If every attempt faults, the caller receives 0, the default int, and the failures
            // show only in the log.
            return TryDoJobWithRetries(() => RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X86 => EnableVpnLeakProtection_x86(protocol, host, strings, count, bypassedIps, bypassedIpsCount, reverseSplitTunnelApps, reverseSplitTunnelAppsCount, whitelistedDnsIps, whitelistedDnsIpsCount, logger),
                Architecture.X64 => EnableVpnLeakProtection_x64(protocol, host, strings, count, bypassedIps, bypassedIpsCount, reverseSplitTunnelApps, reverseSplitTunnelAppsCount, whitelistedDnsIps, whitelistedDnsIpsCount, logger),
                Architecture.Arm64 => EnableVpnLeakProtection_Arm64(protocol, host, strings, count, bypassedIps, bypassedIpsCount, reverseSplitTunnelApps, reverseSplitTunnelAppsCount, whitelistedDnsIps, whitelistedDnsIpsCount, logger),
                _ => EnableVpnLeakProtection_x86(protocol, host, strings, count, bypassedIps, bypassedIpsCount, reverseSplitTunnelApps, reverseSplitTunnelAppsCount, whitelistedDnsIps, whitelistedDnsIpsCount, logger),
            }, nameof(EnableCalvelixLeakProtection));
        }

        /// <summary>
        /// Sends the IP list as ANSI strings (LPStr), like DisableInternet's ipStrings and unlike
        /// the UTF-16 lists used for app entries. It takes the same lock, so it waits for any
        /// running internet or leak-protection call to finish.
        /// </summary>
        public static int UpdateBypassedIpsOnKillSwitch(string[] ips, int ipCount, Logger logger)
        {
            return TryDoJobWithRetries(() => RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X86 => UpdateBypassedIpsOnKillSwitch_x86(ips, ipCount, logger),
                Architecture.X64 => UpdateBypassedIpsOnKillSwitch_x64(ips, ipCount, logger),
                Architecture.Arm64 => UpdateBypassedIpsOnKillSwitch_Arm64(ips, ipCount, logger),
                _ => UpdateBypassedIpsOnKillSwitch_x86(ips, ipCount, logger),
            }, nameof(UpdateBypassedIpsOnKillSwitch));
        }

        /// <summary>
        /// The seven GUIDs are passed by ref, so the native side receives their addresses and may
        /// write back into the caller's variables. Each GUID comes with its own name and
        /// description string; the service's executable path comes last.
        /// </summary>
        public static void Initialize(
            ref Guid providerGuid, string providerName, string providerDescription,
            ref Guid subLayerGuid, string subLayerName, string subLayerDescription,
            ref Guid inboundLayerGuid, string inboundLayerName, string inboundLayerDescription,
            ref Guid outboundLayerGuid, string outboundLayerName, string outboundLayerDescription,
            ref Guid inboundLocalLayerGuid, string inboundLocalLayerName, string inboundLocalLayerDescription,
            ref Guid outboundLocalLayerGuid, string outboundLocalLayerName, string outboundLocalLayerDescription,
            ref Guid leakProtectionLayerGuid, string leakProtectionLayerName, string leakProtectionLayerDescription,
            string servicePath)
        {
            // Hands off straight to the retry helper. The GUIDs are forwarded by ref at each
            // level, so writes made by the native side reach the original caller's variables.
            TryDoInitializeWithRetries(ref providerGuid, providerName, providerDescription,
                ref subLayerGuid, subLayerName, subLayerDescription,
                ref inboundLayerGuid, inboundLayerName, inboundLayerDescription,
                ref outboundLayerGuid, outboundLayerName, outboundLayerDescription,
                ref inboundLocalLayerGuid, inboundLocalLayerName, inboundLocalLayerDescription,
                ref outboundLocalLayerGuid, outboundLocalLayerName, outboundLocalLayerDescription,
                ref leakProtectionLayerGuid, leakProtectionLayerName, leakProtectionLayerDescription,
                servicePath);
        }

        #region DllImport

        /// <summary>
        /// Three builds of the same library, one per subdirectory, are bound under names with an
        /// architecture suffix. P/Invoke resolves a DLL only on the first call to one of its
        /// imports, so declaring all three does not load the builds the running architecture never
        /// calls.
        /// </summary>
        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "IsLocalNetworkEnabled", CallingConvention = CallingConvention.Cdecl)]
        static extern bool IsLocalNetworkEnabled_x86();

        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "IsLocalNetworkEnabled", CallingConvention = CallingConvention.Cdecl)]
        static extern bool IsLocalNetworkEnabled_x64();

        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "IsLocalNetworkEnabled", CallingConvention = CallingConvention.Cdecl)]
        static extern bool IsLocalNetworkEnabled_Arm64();

        /// <summary>
        /// Export names are shared across builds; only the DLL path and the managed name differ.
        /// Each new native function therefore needs three declarations here and a case in the
        /// matching dispatcher.
        /// </summary>
        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "DisableLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableLocalNetwork_x64(Logger appLogger);

        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "DisableLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableLocalNetwork_Arm64(Logger appLogger);

        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "EnableLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableLocalNetwork_x86();

        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "EnableLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableLocalNetwork_x64();

        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "EnableLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableLocalNetwork_Arm64();
        
        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "DisableLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableLocalNetwork_x86(Logger appLogger);
        
        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "EnableMaliciousLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableMaliciousLocalNetwork_x86();
        
        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "EnableMaliciousLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableMaliciousLocalNetwork_x64();

        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "EnableMaliciousLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableMaliciousLocalNetwork_Arm64();
        
        /// <summary>
        /// For the duration of the call, each string array becomes a temporary native array of
        /// pointers to UTF-16 copies of its strings.
        /// </summary>
        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "DisableMaliciousLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableMaliciousLocalNetwork_x86(Logger appLogger,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] appStrings, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] servicesAppGuids,
            int appCount,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] serviceGuids,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt)]
            int[] serviceDirections,
            int serviceCount);

        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "DisableMaliciousLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableMaliciousLocalNetwork_x64(Logger appLogger,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] appStrings, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] servicesAppGuids,
            int appCount,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] serviceGuids,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt)]
            int[] serviceDirections,
            int serviceCount);
            
            
        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "DisableMaliciousLocalNetwork", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableMaliciousLocalNetwork_Arm64(Logger appLogger,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] appStrings, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] servicesAppGuids,
            int appCount,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] serviceGuids,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt)]
            int[] serviceDirections,
            int serviceCount);

        /// <summary>
        /// Declared as int rather than bool, which lets IsInternetDisabled compare against exactly
        /// 1 instead of treating every nonzero value as true.
        /// </summary>
        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "IsInternetDisabled", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsInternetDisabled_x64();

        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "IsInternetDisabled", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsInternetDisabled_Arm64();

        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "IsInternetDisabled", CallingConvention = CallingConvention.Cdecl)]
        static extern int IsInternetDisabled_x86();

        /// <summary>
        /// port is the only parameter the public wrapper does not expose; DisableInternet always
        /// passes 11111.
        /// </summary>
        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "DisableInternet", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableInternet_x86(int protocol,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] appStrings,
            int appCount,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
            string[] ipStrings,
            int ipCount,
            int port,
            Logger logger);

        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "DisableInternet", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableInternet_x64(int protocol,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] appStrings,
            int appCount,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
            string[] ipStrings,
            int ipCount,
            int port,
            Logger logger);

        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "DisableInternet", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableInternet_Arm64(int protocol,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] appStrings,
            int appCount,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
            string[] ipStrings,
            int ipCount,
            int port,
            Logger logger);

        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "EnableInternet", CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableInternet_x86();

        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "EnableInternet", CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableInternet_x64();

        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "EnableInternet", CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableInternet_Arm64();

        /// <summary>
        /// CharSet.Unicode covers the unannotated host string, so it is sent as UTF-16 like the
        /// annotated app and IP arrays.
        /// </summary>
        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "ProtectVpnTraffic", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableVpnLeakProtection_x64(
            int protocol, string host,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] strings, int count,
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] bypassedIps,
            int bypassedIpsCount,
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] reverseSplitTunnelApps,
            int reverseSplitTunnelAppsCount,
           string[] whitelistedDnsIps,
            int whitelistedDnsIpsCount,
            Logger logger);

        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "ProtectVpnTraffic", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableVpnLeakProtection_Arm64(
            int protocol, string host,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] strings, int count,
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] bypassedIps,
            int bypassedIpsCount,
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] reverseSplitTunnelApps,
            int reverseSplitTunnelAppsCount,
           string[] whitelistedDnsIps,
            int whitelistedDnsIpsCount,
            Logger logger);

        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "ProtectVpnTraffic", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int EnableVpnLeakProtection_x86(
            int protocol, string host,
                [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] strings, int count,
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] bypassedIps,
            int bypassedIpsCount,
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
            string[] reverseSplitTunnelApps,
            int reverseSplitTunnelAppsCount,
           string[] whitelistedDnsIps,
            int whitelistedDnsIpsCount,
            Logger logger);

        /// <summary>
        /// Takes no arguments, so nothing from the earlier ProtectVpnTraffic call is passed back
        /// in.
        /// </summary>
        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "UnprotectVpnTraffic", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableCalvelixLeakProtection_x64();

        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "UnprotectVpnTraffic", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableCalvelixLeakProtection_Arm64();

        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "UnprotectVpnTraffic", CallingConvention = CallingConvention.Cdecl)]
        static extern int DisableCalvelixLeakProtection_x86();

        /// <summary>
        /// IPs cross as ANSI strings, and the list length reaches native code only through ipCount.
        /// </summary>
        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "UpdateBypassedIpsOnKillSwitch", CallingConvention = CallingConvention.Cdecl)]
        static extern int UpdateBypassedIpsOnKillSwitch_x64(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
            string[] ips,
            int ipCount,
            Logger logger);

        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "UpdateBypassedIpsOnKillSwitch", CallingConvention = CallingConvention.Cdecl)]
        static extern int UpdateBypassedIpsOnKillSwitch_x86(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
            string[] ips,
            int ipCount,
            Logger logger);

        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "UpdateBypassedIpsOnKillSwitch", CallingConvention = CallingConvention.Cdecl)]
        static extern int UpdateBypassedIpsOnKillSwitch_Arm64(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
            string[] ips,
            int ipCount,
            Logger logger);

        /// <summary>
        /// The name and description strings are marshalled explicitly as UTF-16. Guid is a
        /// blittable struct, so each ref Guid is pinned and passed by address for the native side
        /// to read or write in place.
        /// </summary>
        [DllImport("Resources\\x32\\Calvelix.Firewall.dll", EntryPoint = "Initialize", CallingConvention = CallingConvention.Cdecl)]
        static extern void Initialize_x86(
            ref Guid providerGuid, [MarshalAs(UnmanagedType.LPWStr)] string providerName, [MarshalAs(UnmanagedType.LPWStr)] string providerDescription,
            ref Guid subLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string subLayerName, [MarshalAs(UnmanagedType.LPWStr)] string subLayerDescription,
            ref Guid inboundLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string inboundLayerName, [MarshalAs(UnmanagedType.LPWStr)] string inboundLayerDescription,
            ref Guid outboundLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string outboundLayerName, [MarshalAs(UnmanagedType.LPWStr)] string outboundLayerDescription,
            ref Guid inboundLocalLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string inboundLocalLayerName, [MarshalAs(UnmanagedType.LPWStr)] string inboundLocalLayerDescription,
            ref Guid outboundLocalLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string outboundLocalLayerName, [MarshalAs(UnmanagedType.LPWStr)] string outboundLocalLayerDescription,
            ref Guid leakProtectionLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string leakProtectionLayerName, [MarshalAs(UnmanagedType.LPWStr)] string outleakProtectionLayerDescription,
            [MarshalAs(UnmanagedType.LPWStr)] string servicePath);

        [DllImport("Resources\\x64\\Calvelix.Firewall.dll", EntryPoint = "Initialize", CallingConvention = CallingConvention.Cdecl)]
        static extern void Initialize_x64(
            ref Guid providerGuid, [MarshalAs(UnmanagedType.LPWStr)] string providerName, [MarshalAs(UnmanagedType.LPWStr)] string providerDescription,
            ref Guid subLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string subLayerName, [MarshalAs(UnmanagedType.LPWStr)] string subLayerDescription,
            ref Guid inboundLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string inboundLayerName, [MarshalAs(UnmanagedType.LPWStr)] string inboundLayerDescription,
            ref Guid outboundLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string outboundLayerName, [MarshalAs(UnmanagedType.LPWStr)] string outboundLayerDescription,
            ref Guid inboundLocalLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string inboundLocalLayerName, [MarshalAs(UnmanagedType.LPWStr)] string inboundLocalLayerDescription,
            ref Guid outboundLocalLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string outboundLocalLayerName, [MarshalAs(UnmanagedType.LPWStr)] string outboundLocalLayerDescription,
            ref Guid leakProtectionLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string leakProtectionLayerName, [MarshalAs(UnmanagedType.LPWStr)] string outleakProtectionLayerDescription,
            [MarshalAs(UnmanagedType.LPWStr)] string servicePath);

        [DllImport("Resources\\arm64\\Calvelix.Firewall.dll", EntryPoint = "Initialize", CallingConvention = CallingConvention.Cdecl)]
        static extern void Initialize_Arm64(
            ref Guid providerGuid, [MarshalAs(UnmanagedType.LPWStr)] string providerName, [MarshalAs(UnmanagedType.LPWStr)] string providerDescription,
            ref Guid subLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string subLayerName, [MarshalAs(UnmanagedType.LPWStr)] string subLayerDescription,
            ref Guid inboundLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string inboundLayerName, [MarshalAs(UnmanagedType.LPWStr)] string inboundLayerDescription,
            ref Guid outboundLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string outboundLayerName, [MarshalAs(UnmanagedType.LPWStr)] string outboundLayerDescription,
            ref Guid inboundLocalLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string inboundLocalLayerName, [MarshalAs(UnmanagedType.LPWStr)] string inboundLocalLayerDescription,
            ref Guid outboundLocalLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string outboundLocalLayerName, [MarshalAs(UnmanagedType.LPWStr)] string outboundLocalLayerDescription,
            ref Guid leakProtectionLayerGuid, [MarshalAs(UnmanagedType.LPWStr)] string leakProtectionLayerName, [MarshalAs(UnmanagedType.LPWStr)] string outleakProtectionLayerDescription,
            [MarshalAs(UnmanagedType.LPWStr)] string servicePath);

        /// <summary>
        /// Makes at most five attempts and stops at the first call that returns without an access
        /// violation. It takes no lock and returns nothing, so after five faults it returns
        /// normally and the failures appear only in the log.
        /// </summary>
        private static void TryDoInitializeWithRetries(
            ref Guid providerGuid, string providerName, string providerDescription,
            ref Guid subLayerGuid, string subLayerName, string subLayerDescription,
            ref Guid inboundLayerGuid, string inboundLayerName, string inboundLayerDescription,
            ref Guid outboundLayerGuid, string outboundLayerName, string outboundLayerDescription,
            ref Guid inboundLocalLayerGuid, string inboundLocalLayerName, string inboundLocalLayerDescription,
            ref Guid outboundLocalLayerGuid, string outboundLocalLayerName, string outboundLocalLayerDescription,
            ref Guid leakProtectionLayerGuid, string leakProtectionLayerName, string leakProtectionLayerDescription,
            string servicePath)
        {
            // The loop counter doubles as the attempt number written to the log, starting at 0.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    // Read again on every attempt. There is no default branch, so for an
                    // architecture other than these three no native call is made, and the loop
                    // ends on its first pass at the break below.
                    switch (RuntimeInformation.ProcessArchitecture)
                    {
                        case Architecture.X86:
                            Initialize_x86(ref providerGuid, providerName, providerDescription,
                                ref subLayerGuid, subLayerName, subLayerDescription,
                                ref inboundLayerGuid, inboundLayerName, inboundLayerDescription,
                                ref outboundLayerGuid, outboundLayerName, outboundLayerDescription,
                                ref inboundLocalLayerGuid, inboundLocalLayerName, inboundLocalLayerDescription,
                                ref outboundLocalLayerGuid, outboundLocalLayerName, outboundLocalLayerDescription,
                                ref leakProtectionLayerGuid, leakProtectionLayerName, leakProtectionLayerDescription,
                                servicePath);
                            // These breaks leave only the switch, not the loop.
                            break;
                        case Architecture.X64:
                            Initialize_x64(ref providerGuid, providerName, providerDescription,
                                ref subLayerGuid, subLayerName, subLayerDescription,
                                ref inboundLayerGuid, inboundLayerName, inboundLayerDescription,
                                ref outboundLayerGuid, outboundLayerName, outboundLayerDescription,
                                ref inboundLocalLayerGuid, inboundLocalLayerName, inboundLocalLayerDescription,
                                ref outboundLocalLayerGuid, outboundLocalLayerName, outboundLocalLayerDescription,
                                ref leakProtectionLayerGuid, leakProtectionLayerName, leakProtectionLayerDescription,
                                servicePath);
                            break;
                        case Architecture.Arm64:
                            Initialize_Arm64(ref providerGuid, providerName, providerDescription,
                                ref subLayerGuid, subLayerName, subLayerDescription,
                                ref inboundLayerGuid, inboundLayerName, inboundLayerDescription,
                                ref outboundLayerGuid, outboundLayerName, outboundLayerDescription,
                                ref inboundLocalLayerGuid, inboundLocalLayerName, inboundLocalLayerDescription,
                                ref outboundLocalLayerGuid, outboundLocalLayerName, outboundLocalLayerDescription,
                                ref leakProtectionLayerGuid, leakProtectionLayerName, leakProtectionLayerDescription,
                                servicePath);
                            break;
                    }
                    // Leaves the for loop after a call that did not throw; without it, a
                    // successful Initialize would be repeated five times.
                    break;
                }
                catch (AccessViolationException ex)
                {
                    // Only AccessViolationException is caught here; any other exception leaves the
                    // loop and reaches the caller of Initialize. For example, faults on the first
                    // two attempts log counts 0 and 1, and success on the third attempt ends the
                    // loop.
                    _dataLog.Error($"Something went wrong trying {nameof(Initialize)}, will try again, for the {i} time", ex);
                }
            }
        }

        /// <summary>
        /// On .NET Framework, this attribute lets the catch below receive an
        /// AccessViolationException raised by native code; .NET Core and later ignore it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private static int TryDoJobWithRetries(Func<int> method, string methodName)
        {
            // The lock is held across all attempts, so a retrying operation keeps the other
            // wrapped operations waiting until it returns or gives up. The lock statement releases
            // it even when another kind of exception escapes.
            lock (_lock)
            {
                // Up to five calls. For example, if method faults twice and then returns 3, the
                // log shows attempts 0 and 1 and the caller gets 3.
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        // Returning from inside the lock ends both the loop and the lock, and the
                        // native result passes through untouched.
                        return method();
                    }
                    catch (AccessViolationException ex)
                    {
                        // Other exception types are not caught and leave the method the first time
                        // they occur.
                        _dataLog.Error($"Something went wrong trying {methodName}, will try again, for the {i} time", ex);
                    }
                }

                // Reached only after five access violations. The result is 0, the default int,
                // which is the same value a native call returning 0 would give the caller.
                return default;
            }
        }

        #endregion
    }
}
