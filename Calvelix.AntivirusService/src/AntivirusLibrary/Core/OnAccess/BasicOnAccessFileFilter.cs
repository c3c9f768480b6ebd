/*
 * Adapts the scan-result virus filter to on-access reports: each report is converted with
 * ToScanResult, and the virus filter's answer is returned as is, with no extra conditions.
 */
using Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces;
using Calvelix.AntivirusService.Contracts.Models.FileScanner;
using Calvelix.AntivirusService.Contracts.Models.Reporting;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    public class BasicOnAccessFileFilter : IOnAccessFileFilter
    {
        private readonly IScannerFoundVirusFilter _virusFilter;

        public BasicOnAccessFileFilter(IScannerFoundVirusFilter virusFilter)
        {
            _virusFilter = virusFilter;
        }

        public bool ShouldBeIgnored(OnAccessScanReport report)
        {
            return _virusFilter.ShouldBeIgnored(report.ToScanResult());
        }
    }
}
