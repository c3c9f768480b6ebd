/*
 * P/Invoke bindings to the native amswsccomm.dll, each declared with the cdecl convention and with
 * strings marshalled as UTF-16 pointers. Apart from SetLogCallback, every entry point returns an
 * int status code, and nothing here turns a failing code into an exception, so callers must check
 * the result themselves.
 */
using System.Runtime.InteropServices;

using Calvelix.AntivirusLibrary.WindowsSecurity.Models;

namespace Calvelix.AntivirusLibrary.WindowsSecurity
{
    /// <summary>
    /// Native log messages arrive through this cdecl delegate, so its signature must match the
    /// native callback exactly.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void LogCallback(LogLevel logLevel, string message, System.IntPtr context);

    public static class WscMethods
    {
        /// <summary>
        /// If native code keeps this delegate, the caller must hold a reference to it for as long
        /// as logging can fire, or the garbage collector may collect it.
        /// </summary>
        [DllImport("amswsccomm.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSWSC_set_log_callback")]
        public static extern void SetLogCallback(LogCallback callback, LogLevel logLevel, System.IntPtr userData);

        /// <summary>
        /// Passed by ref, so the struct is marshalled as a pointer to its sequential native layout.
        /// </summary>
        [DllImport("amswsccomm.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSWSC_authenticate")]
        public static extern int Authenticate(ref AuthenticationData authenticationData);

        [DllImport("amswsccomm.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSWSC_register_remediation")]
        public static extern int RegisterRemediation(
            [MarshalAs(UnmanagedType.LPWStr)] string fullPath,
            [MarshalAs(UnmanagedType.LPWStr)] string displayName,
            [MarshalAs(UnmanagedType.LPWStr)] string bundleDirectory);

        [DllImport("amswsccomm.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSWSC_unregister_remediation")]
        public static extern int UnregisterRemediation();

        /// <summary>
        /// The bool is marshalled as a 4-byte Win32 BOOL by default, and the enum as its underlying
        /// int value.
        /// </summary>
        [DllImport("amswsccomm.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSWSC_update_status")]
        public static extern int UpdateStatus(SecurityState status, bool isSecurityProductUpToDate);

        [DllImport("amswsccomm.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSWSC_update_protection_update_substatus")]
        public static extern int UpdateProtectionStatus(SecuritySubStatus status);

        [DllImport("amswsccomm.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSWSC_update_scan_substatus")]
        public static extern int UpdateScanStatus(SecuritySubStatus status);

        [DllImport("amswsccomm.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSWSC_update_settings_substatus")]
        public static extern int UpdateSettingsStatus(SecuritySubStatus status);

        [DllImport("amswsccomm.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSWSC_notify_expiration")]
        public static extern int NotifyExpiration(uint numberOfDays);

        /// <summary>
        /// This entry point has no counterpart in IWscService.
        /// </summary>
        [DllImport("amswsccomm.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSWSC_shutdown_protected_service")]
        public static extern int ShutdownService();

        [DllImport("amswsccomm.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AMSWSC_prepare_uninstall")]
        public static extern int PrepareUninstallService();
    }
}
