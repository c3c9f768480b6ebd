/*
 * Lets on-access reports with changed content through, and of the rest passes only the first
 * report for each pair of file name and modification age, ignoring repeats.
 */
using System.Collections.Generic;
using NLog;
using Calvelix.AntivirusLibrary.Logging;
using Calvelix.AntivirusService.Contracts.Models.Reporting;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    /// <summary>
    /// Filters out <b>on access</b> scan reports if they contain change just in
    /// metadata of the file, not in the file itself
    /// </summary>
    public class FileChangesOnAccessFilter : IOnAccessFileFilter
    {
        private static readonly ILogger _logger = ScanLogManager.GetLogger<FileChangesOnAccessFilter>();

        /// <summary>
        /// Holds every key seen so far, made of the file name plus the seconds since modification;
        /// keys stay for the filter's lifetime, so a key seen once is ignored from then on.
        /// </summary>
        private readonly HashSet<string> _timeModificationMap = new HashSet<string>();

        public bool ShouldBeIgnored(OnAccessScanReport report)
        {
            // Content changes always go through, and they are not recorded in the set.
            if (report.ContentHasBeenChanged)
            {
                return false;
            }

            var uniqueTimeId = CreateTimeId(report);
            var result = _timeModificationMap.Add(uniqueTimeId);

            _logger.Trace(result
                ? $"Path {uniqueTimeId} was not scanned before, adding to the collection and triggering the report."
                : $"{uniqueTimeId} was scanned before, hence skipping it.");

            return !result;
        }

        private static string CreateTimeId(OnAccessScanReport report)
        {
            return report.FileName + report.SecondsFromLastModification;
        }
    }
}
