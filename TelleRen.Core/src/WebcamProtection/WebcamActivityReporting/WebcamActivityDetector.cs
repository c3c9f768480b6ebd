using System;
using System.Collections.Generic;
using System.Linq;
using TelleRen.Core.Contracts.WebcamProtection;
using TelleRen.Core.Contracts.WebcamProtection.Events;
using TelleRen.Core.Contracts.WebcamProtection.Models;

namespace TelleRen.Core.WebcamProtection.WebcamActivityReporting;

/// <summary>
/// Keeps the latest sensor activity report and answers which process streams from a camera.
/// </summary>
public class WebcamActivityDetector : IWebcamActivityDetector
{
    private readonly ISensorActivityMonitor _monitor;
    private IReadOnlyDictionary<string, WebcamActivityReport> _reports = new Dictionary<string, WebcamActivityReport>();

    public WebcamActivityDetector(ISensorActivityMonitor monitor, ISensorActivityNotifier notifier)
    {
        _monitor = monitor;
        notifier.ActivityDetected += OnActivityDetected;
    }

    public void Start() => _monitor.StartMonitoring();

    public void Stop() => _monitor.StopMonitoring();

    /// <summary>
    /// A device's symbolic link holds its hardware id; of the processes streaming from it, the one
    /// reported last is returned.
    /// </summary>
    public int? GetProcessId(string hardwareId)
    {
        var activity = _reports
            .Where(report => report.Key.Contains(hardwareId, StringComparison.OrdinalIgnoreCase))
            .SelectMany(report => report.Value.ProcessActivities)
            .Where(process => process.IsStreaming)
            .MaxBy(process => process.ReportTime);

        return activity is null ? null : (int)activity.ProcessId;
    }

    private void OnActivityDetected(object sender, WebcamActivityDetected e)
    {
        _reports = e.Reports;
    }
}
