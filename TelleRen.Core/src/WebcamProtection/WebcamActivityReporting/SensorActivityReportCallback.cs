using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.Marshalling;
using TelleRen.Core.Contracts.WebcamProtection.Events;
using TelleRen.Core.Contracts.WebcamProtection.Models;
using static TelleRen.Core.WebcamProtection.WebcamActivityReporting.MicrosoftMediaFoundationNativeMethods;

namespace TelleRen.Core.WebcamProtection.WebcamActivityReporting;

/// <summary>
/// Receives Media Foundation's sensor activity reports and raises them as one
/// WebcamActivityDetected, keyed by each device's symbolic link.
/// </summary>
[GeneratedComClass]
public partial class SensorActivityReportCallback : IMFSensorActivitiesReportCallback, ISensorActivityNotifier
{
    /// <summary>
    /// Symbolic links are written into a buffer of this many characters.
    /// </summary>
    private const int SymbolicLinkLength = 512;

    public event EventHandler<WebcamActivityDetected> ActivityDetected;

    public int OnActivitiesReport(IMFSensorActivitiesReport sensorActivitiesReport)
    {
        // If the count cannot be read, no event is raised and Media Foundation still gets OK.
        if (sensorActivitiesReport.GetCount(out var deviceCount) != Constants.OkResult)
        {
            return Constants.OkResult;
        }

        // A fresh dictionary per report, so the event holds only the devices named in this report.
        var reports = new Dictionary<string, WebcamActivityReport>();
        for (uint deviceIndex = 0; deviceIndex < deviceCount; deviceIndex++)
        {
            // A device whose report or link cannot be read is skipped, and the event is still
            // raised with the rest, which may be none.
            if (sensorActivitiesReport.GetActivityReport(deviceIndex, out var deviceReport) != Constants.OkResult)
            {
                continue;
            }

            // The buffer is passed pinned, so the device's text lands in it.
            var symbolicLink = new string('\0', SymbolicLinkLength);
            if (deviceReport.GetSymbolicLink(symbolicLink, SymbolicLinkLength, out _) != Constants.OkResult)
            {
                continue;
            }

            // Everything from the first null character on is dropped. If the same link appears
            // twice, the later device's entry wins.
            reports[symbolicLink.Split('\0')[0]] = new WebcamActivityReport(GetProcessActivities(deviceReport));
        }

        ActivityDetected?.Invoke(this, new WebcamActivityDetected(reports));
        return Constants.OkResult;
    }

    /// <summary>
    /// A process is kept only when all four reads succeed. If the count cannot be read, the list is
    /// empty.
    /// </summary>
    private static List<ProcessActivity> GetProcessActivities(IMFSensorActivityReport deviceReport)
    {
        var activities = new List<ProcessActivity>();
        if (deviceReport.GetProcessCount(out var processCount) != Constants.OkResult)
        {
            return activities;
        }

        for (uint processIndex = 0; processIndex < processCount; processIndex++)
        {
            if (deviceReport.GetProcessActivity(processIndex, out var activity) == Constants.OkResult &&
                activity.GetProcessId(out var processId) == Constants.OkResult &&
                activity.GetStreamingState(out var isStreaming) == Constants.OkResult &&
                activity.GetReportTime(out var reportTime) == Constants.OkResult)
            {
                activities.Add(new ProcessActivity(processId, isStreaming, reportTime));
            }
        }

        return activities;
    }
}
