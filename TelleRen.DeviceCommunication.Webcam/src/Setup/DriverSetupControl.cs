using System.Runtime.InteropServices;
using NLog;

namespace TelleRen.DeviceCommunication.Webcam.Setup;

public class DriverSetupControl : IDriverSetupControl
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public bool InstallDriver(string infPath, EDiInstallDriverFlag flags)
    {
        // No parent window is passed, so any dialog Windows shows has no owner.
        var result = SetupNativeMethods.DiInstallDriverW(IntPtr.Zero, infPath, flags, IntPtr.Zero);
        LogResult(nameof(SetupNativeMethods.DiInstallDriverW), infPath, result);
        return result;
    }

    public bool UninstallDriver(string infPath, EDiUninstallDriverFlag flags)
    {
        var result = SetupNativeMethods.DiUninstallDriverW(IntPtr.Zero, infPath, flags, IntPtr.Zero);
        LogResult(nameof(SetupNativeMethods.DiUninstallDriverW), infPath, result);
        return result;
    }

    /// <summary>
    /// Only logs; the caller gets the result unchanged.
    /// </summary>
    private static void LogResult(string operation, string infPath, bool result)
    {
        if (result)
        {
            _logger.Info($"{operation} succeeded for {infPath}");
        }
        else
        {
            // Read straight after the native call, before another call can overwrite the last
            // Win32 error.
            _logger.Warn($"{operation} failed for {infPath} with error {Marshal.GetLastWin32Error()}");
        }
    }
}
