/*
 * Implements the wrapper interface by forwarding to the native call with a fixed flag, returning
 * its status code unchanged.
 */
using System.Runtime.InteropServices;
using static Calvelix.Infrastructure.HostingEnvironment.PowerProfile.NativeMethods.PowerManagementNativeMethods;

namespace Calvelix.Infrastructure.HostingEnvironment.PowerProfile.NativeMethods;

public class PowerManagementNativeMethodsWrapper : IPowerManagementNativeMethodsWrapper
{
    /// <summary>
    /// Tells the native API that recipient holds a callback subscription.
    /// </summary>
    private const int DeviceNotifyCallbackFlag = 2;

    public uint RegisterPowerSuspendResumeNotification(
        [In] ref DeviceNotifySubscribeParameters recipient,
        ref IntPtr registrationHandle)
    {
        return PowerManagementNativeMethods.RegisterPowerSuspendResumeNotification(DeviceNotifyCallbackFlag, ref recipient, ref registrationHandle);
    }
}
