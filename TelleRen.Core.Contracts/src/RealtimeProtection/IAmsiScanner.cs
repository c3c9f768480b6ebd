/*
 * Source of ThreatFound events that come from the AMSI scanner.
 */
using TelleRen.Core.Contracts.Common.Events;

namespace TelleRen.Core.Contracts.RealtimeProtection;

public interface IAmsiScanner
{
    event EventHandler<ThreatFound> ThreatFound;
}
