/*
 * Declares the Powrprof.dll interop for registering a suspend/resume callback, marshalled as a
 * stdcall function pointer inside the subscription struct.
 */
using System.Runtime.InteropServices;

namespace Calvelix.Infrastructure.HostingEnvironment.PowerProfile.NativeMethods;

public static class PowerManagementNativeMethods
{
    [DllImport("Powrprof.dll", EntryPoint = "PowerRegisterSuspendResumeNotification")]
    public static extern uint RegisterPowerSuspendResumeNotification(
        [In] uint flags,
        [In] ref DeviceNotifySubscribeParameters recipient,
        ref IntPtr registrationHandle);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void DeviceNotifyCallbackRoutine(
        [In] IntPtr context,
        [In] int type,
        IntPtr setting);

    /// <summary>
    /// Callback must precede Context to match the native layout; keep the delegate referenced while
    /// registered, or collection invalidates its pointer.
    /// </summary>
    public struct DeviceNotifySubscribeParameters
    {
        public DeviceNotifyCallbackRoutine Callback;
        public IntPtr Context;
    }
}
