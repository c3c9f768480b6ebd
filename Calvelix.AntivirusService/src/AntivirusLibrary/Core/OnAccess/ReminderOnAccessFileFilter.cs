using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Calvelix.AntivirusLibrary.AntivirusContracts.Models;
using Calvelix.AntivirusLibrary.Logging;
using Calvelix.AntivirusService.Contracts.Models.Reporting;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    /// <summary>
    /// Filters out already detected on-access reports. Repeated reports will be suppressed
    /// for a certain amount of time, which is stored in the <see cref="OnAccessOptions"/>
    ///
    /// Basically, it just takes files that were found suspicious and puts them in
    /// a certain queue for a period of time. All the reports that are in the queue and
    /// are not expired will be ignored.
    /// </summary>
    public class ReminderOnAccessFileFilter : IOnAccessFileFilter
    {
        private static readonly ILogger _logger = ScanLogManager.GetLogger<ReminderOnAccessFileFilter>();

        private readonly ITimeProvider _timeProvider;

        /// <summary>
        /// Maps each report id to the time it was first seen. Dictionary is not thread-safe, so
        /// calls to ShouldBeIgnored must not overlap.
        /// </summary>
        private readonly Dictionary<string, DateTime> _scannedFiles = new Dictionary<string, DateTime>();

        /// <summary>
        /// Time reminder will be based on
        /// </summary>
        private readonly TimeSpan _duration;

        public ReminderOnAccessFileFilter(
            TimeSpan duration,
            ITimeProvider timeProvider)
        {
            _duration = duration;
            _timeProvider = timeProvider;
        }

        public bool ShouldBeIgnored(OnAccessScanReport report)
        {
            var uniqueTimeId = CreateTimeId(report);
            var isAdded = TryAdd(uniqueTimeId);

            _logger.Trace(isAdded
                ? $"Path {uniqueTimeId} added to remind collection"
                : "File either expired or already is in collection");

            return !isAdded;
        }

        private static string CreateTimeId(OnAccessScanReport report)
        {
            // Unlike FileChangesOnAccessFilter, this id includes the last-access seconds, so a new
            // access time gives a new id and the report goes through again.
            return $"{report.FileName}{report.SecondsFromLastModification}{report.SecondsFromLastAccess}";
        }

        private bool TryAdd(string id)
        {
            var now = _timeProvider.Now;
            // Expired entries are purged first, so an id seen again after the duration counts as
            // new and is reported again.
            ClearOld(now);

            var collectionAlreadyContainsId = _scannedFiles.ContainsKey(id);
            if (collectionAlreadyContainsId)
            {
                return false;
            }

            _scannedFiles.Add(id, now);
            return true;
        }

        private void ClearOld(DateTime now)
        {
            // The comparison is strict, so an entry added at time t stays until t plus the
            // duration inclusive. Keys are copied to a list first because removing while
            // enumerating the dictionary throws.
            var oldIds = _scannedFiles
                .Where(f => f.Value.Add(_duration) < now)
                .Select(f => f.Key)
                .ToList();

            foreach (var id in oldIds)
            {
                _scannedFiles.Remove(id);
            }
        }
    }
}
