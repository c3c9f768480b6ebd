/*
 * Turns AMSI alerts from the injected notifier into ThreatFound events. The constructor subscribes
 * to the notifier's AmsiAlert event. Each alert is logged, then given the first non-blank malware
 * name and a timestamp parsed with the invariant culture. If either is missing, the alert is
 * dropped. Otherwise ThreatFound is raised, marked as found by realtime protection and carrying no
 * scan id.
 */
using System;
using System.Linq;
using Dalrotia.EndpointProtection;
using NLog;
using TelleRen.Core.Common;
using TelleRen.Core.Contracts.Common.Events;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.RealtimeProtection
{
    public class EppAmsiScanner : IAmsiScanner
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IAmsiNotifier _amsiNotifier;

        public EppAmsiScanner(IAmsiNotifier amsiNotifier)
        {
            _amsiNotifier = amsiNotifier;

            _amsiNotifier.AmsiAlert += OnAmsiAlert;
        }

        public event EventHandler<ThreatFound> ThreatFound;

        private void OnAmsiAlert(object sender, AmsiAlert e)
        {
            _logger.Warn("Threat found " + string.Join(",", e.malwareNames));

            // Blank and whitespace-only entries are skipped, so for names ["", " ", "X"] the
            // threat name is "X"; it is null when no entry is usable.
            var threatName = e.malwareNames.FirstOrDefault(name => !string.IsNullOrWhiteSpace(name));

            // An alert lacking a usable name or a parseable timestamp only produces a warning, and
            // ThreatFound does not fire.
            if (threatName == null || !DateTimeOffset.TryParse(e.timestamp, System.Globalization.CultureInfo.InvariantCulture, out var timestamp))
            {
                _logger.Warn("Alert does not have all required details");
                return;
            }

            ThreatFound?.Invoke(this, new ThreatFound
            {
                FilePath = e.dataFile,
                ThreatName = threatName,
                ThreatType = ThreatTypeParser.Parse(threatName),
                FoundByRealtimeProtection = true,
                FoundTimeUtc = timestamp.DateTime,
                ScanId = null
            });
        }
    }
}
