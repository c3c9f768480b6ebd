/*
 * Lets callers register for system suspend and resume notifications through an interface,
 * receiving the registration handle by reference.
 */
using System.Runtime.InteropServices;

namespace Calvelix.Infrastructure.HostingEnvironment.PowerProfile.NativeMethods;

public interface IPowerManagementNativeMethodsWrapper
{
    uint RegisterPowerSuspendResumeNotification(
        [In] ref PowerManagementNativeMethods.DeviceNotifySubscribeParameters recipient,
        ref IntPtr registrationHandle);
}
