/*
 * Holds a snooze duration that cannot be changed; a null duration is allowed and is returned
 * unchanged by SnoozeTime.
 */
using System;

namespace TelleRen.Core.RealtimeProtection.Models
{
    public class SnoozeStatusChange
    {
        private readonly TimeSpan? _activeTimeout;

        public SnoozeStatusChange(TimeSpan? snoozeTime)
        {
            _activeTimeout = snoozeTime;
        }

        public TimeSpan? SnoozeTime => _activeTimeout;
    }
}
