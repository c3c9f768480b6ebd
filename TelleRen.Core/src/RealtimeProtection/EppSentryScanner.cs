using System;
using Dalrotia.EndpointProtection;
using TelleRen.Core.Common;
using TelleRen.Core.Contracts.Common.Events;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.RealtimeProtection;

/// <summary>
/// Turns the engine's Sentry detections into ThreatFound events flagged as real-time findings.
/// </summary>
public class EppSentryScanner : ISentryScanner
{
    public EppSentryScanner(ISentryNotifier sentryNotifier)
    {
        // The handler is attached for the scanner's whole life and never detached.
        sentryNotifier.SentryDetection += OnSentryDetection;
    }

    public event EventHandler<ThreatFound> ThreatFound;

    private void OnSentryDetection(object sender, SentryDetection detection)
    {
        // Nothing is filtered, so a blank name or path is passed on as is, unlike in the AMSI
        // scanner.
        ThreatFound?.Invoke(this, new ThreatFound
        {
            FilePath = detection.FilePath,
            ThreatName = detection.MalwareName,
            ThreatType = ThreatTypeParser.Parse(detection.MalwareName),
            FoundTimeUtc = detection.UtcTime,
            FoundByRealtimeProtection = true,
            ScanId = null
        });
    }
}
