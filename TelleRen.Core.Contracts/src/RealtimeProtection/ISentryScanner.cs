/*
 * Source of ThreatFound events that come from the sentry scanner.
 */
using TelleRen.Core.Contracts.Common.Events;

namespace TelleRen.Core.Contracts.RealtimeProtection;

public interface ISentryScanner
{
    event EventHandler<ThreatFound> ThreatFound;
}
