using Calvelix.AntivirusLibrary.CertificateValidation;
using Calvelix.AntivirusService.Contracts.Models.Reporting;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    /// <summary>
    /// FileSystemUtility was creating a log of subprocesses per
    /// all extracted archive file.
    ///
    /// This was generating too much noise in the on-access report channel. After
    /// the discussion with the developer about what this process is doing - it
    /// was decided to ignore it until we won't be able to successfully update
    /// the software
    /// </summary>
    public class TrustedPolicyOnAccessFileFilter : IOnAccessFileFilter
    {
        private readonly IOnAccessFileFullPathProvider _fullPathProvider;
        /// <summary>
        /// Created here rather than injected, so every instance uses this concrete validator.
        /// </summary>
        private readonly ICertificateValidator _certificateValidator = new CertificateValidator();

        public TrustedPolicyOnAccessFileFilter(IOnAccessFileFullPathProvider fullPathProvider)
        {
            _fullPathProvider = fullPathProvider;
        }

        public bool ShouldBeIgnored(OnAccessScanReport report)
        {
            // This filter is created to filter out the files that are created with specific well-known publishers
            var filePath = _fullPathProvider.GetFullPath(report);
            var isCertificateValid = _certificateValidator.IsCertificateValid(filePath);
            // A valid certificate means the report is ignored, and per the filter contract the
            // file is not deleted.
            return isCertificateValid;
        }
    }
}
