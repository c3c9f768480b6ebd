/*
 * Immutable event for the start of a realtime file scan, holding the file path, the timestamp and
 * whether the file lay inside an archive.
 */
using System;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.RealtimeProtection.Events
{
    public class RealtimeProtectionFileScanStarted : IEvent
    {
        private readonly string _filePath;
        private readonly DateTime _time;
        /// <summary>
        /// Whether the scanned file was inside an archive; fixed at construction and never changed.
        /// </summary>
        private readonly bool _isInArchive;

        public RealtimeProtectionFileScanStarted(string filePath, DateTime time, bool isInArchive)
        {
            _filePath = filePath;
            _time = time;
            _isInArchive = isInArchive;
        }

        public string FilePath => _filePath;
        public DateTime Time => _time;
        public bool IsInArchive => _isInArchive;
    }
}
