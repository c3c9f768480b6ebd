/*
 * Immutable event that carries an optional snooze duration; SnoozeTime is null when the
 * constructor receives null and is never altered afterwards.
 */
using System;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.RealtimeProtection.Events
{
    public class RealtimeProtectionSnoozed: IEvent
    {
        private readonly TimeSpan? _snoozeTime;

        public RealtimeProtectionSnoozed(TimeSpan? snoozeTime)
        {
            _snoozeTime = snoozeTime;
        }

        public TimeSpan? SnoozeTime => _snoozeTime;
    }
}
