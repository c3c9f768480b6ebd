/*
 * Holds one shared last-scan template, created on the first read of LastScanTemplate and returned
 * from the cached field on every later read.
 */
using Calvelix.Application.Resources.Templates.Antivirus;

namespace Calvelix.Application.Resources.Templates
{
    public static class RelativeTimeTemplates
    {
        private static LastScanRelativeTimeTemplate _lastScanTemplate;

        public static LastScanRelativeTimeTemplate LastScanTemplate =>
            _lastScanTemplate ?? (_lastScanTemplate = new LastScanRelativeTimeTemplate());
    }
}
