/*
 * Empty event; UpdateManager answers it with a gated, non-forced update attempt.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Update.Events;

public class UpdateCheckIntervalPassed : IEvent
{
}
