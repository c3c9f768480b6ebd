/*
 * Holds one interval fixed at construction and exposes it read-only; the container registration
 * supplies 100 milliseconds.
 */
using System;

namespace TelleRen.Core.Scanning.Options
{
    public class ManualScannerOptions
    {
        private readonly TimeSpan _scanStatisticsChangedNotificationInterval;

        public ManualScannerOptions(TimeSpan scanStatisticsChangedNotificationInterval)
        {
            _scanStatisticsChangedNotificationInterval = scanStatisticsChangedNotificationInterval;
        }

        public TimeSpan ScanStatisticsChangedNotificationInterval => _scanStatisticsChangedNotificationInterval;
    }
}
