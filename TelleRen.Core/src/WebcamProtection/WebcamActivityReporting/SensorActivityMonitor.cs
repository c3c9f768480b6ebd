using System.Runtime.InteropServices;
using static TelleRen.Core.WebcamProtection.WebcamActivityReporting.MicrosoftMediaFoundationNativeMethods;

namespace TelleRen.Core.WebcamProtection.WebcamActivityReporting;

/// <summary>
/// Starts Media Foundation and a sensor activity monitor that reports to the callback; stopping
/// releases both. A failing native call throws with its HRESULT.
/// </summary>
public class SensorActivityMonitor : ISensorActivityMonitor
{
    /// <summary>
    /// MF_VERSION: the SDK version in the high word, the API version in the low word.
    /// </summary>
    private const uint MediaFoundationVersion = 0x0002_0070;

    private readonly IMFSensorActivitiesReportCallback _callback;
    private readonly object _lock = new object();
    private IMFSensorActivityMonitor _monitor;

    public SensorActivityMonitor(IMFSensorActivitiesReportCallback callback)
    {
        _callback = callback;
    }

    public void StartMonitoring()
    {
        lock (_lock)
        {
            if (_monitor is not null)
            {
                return;
            }

            Marshal.ThrowExceptionForHR(MFStartup(MediaFoundationVersion, 0));
            Marshal.ThrowExceptionForHR(MFCreateSensorActivityMonitor(_callback, out var monitor));
            Marshal.ThrowExceptionForHR(monitor.Start());
            _monitor = monitor;
        }
    }

    public void StopMonitoring()
    {
        lock (_lock)
        {
            if (_monitor is null)
            {
                return;
            }

            _monitor.Stop();
            _monitor = null;
            MFShutdown();
        }
    }
}
