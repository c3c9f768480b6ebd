/*
 * Immutable event that records the file a realtime scan finished on and the time it finished; both
 * values are stored exactly as passed, including a null path.
 */
using System;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.RealtimeProtection.Events
{
    public class RealtimeProtectionFileScanFinished: IEvent
    {
        private readonly string _filePath;
        private readonly DateTime _time;

        public RealtimeProtectionFileScanFinished(string filePath, DateTime time)
        {
            _filePath = filePath;
            _time = time;
        }

        public string FilePath => _filePath;
        public DateTime Time => _time;
    }
}
