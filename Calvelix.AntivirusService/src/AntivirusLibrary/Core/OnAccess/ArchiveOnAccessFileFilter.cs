/*
 * Ignores an on-access report only when its file name differs from its in-archive name and the
 * scan-result virus filter also says to ignore the converted result.
 */
using Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces;
using Calvelix.AntivirusService.Contracts.Models.FileScanner;
using Calvelix.AntivirusService.Contracts.Models.Reporting;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    public class ArchiveOnAccessFileFilter : IOnAccessFileFilter
    {
        private readonly IScannerFoundVirusFilter _virusFilter;

        public ArchiveOnAccessFileFilter(IScannerFoundVirusFilter virusFilter)
        {
            _virusFilter = virusFilter;
        }

        public bool ShouldBeIgnored(OnAccessScanReport report)
        {
            // With equal names the report is kept, and the virus filter is never consulted.
            var noNeedToDeleteFile = report.FileName != report.FileNameInArchive;
            return noNeedToDeleteFile && _virusFilter.ShouldBeIgnored(report.ToScanResult());
        }
    }
}
