/*
 * Feeds the base validator a single validation set, checking every file from the one dependencies
 * provider against the certificate validator with no exclusions. Once validation finishes, it
 * reports the files that failed as one analytics event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.Security.Providers;
using Calvelix.Utilities.Security.Validators;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Common.Security.Validators
{
    public class DependenciesValidator : DependenciesValidatorBase
    {
        private readonly ICalvelixCertificateValidator _certificateValidator;
        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly IDependenciesProvider _dependenciesProvider;

        public DependenciesValidator(IFileSystemService fileSystemService,
            IAnalyticsLogger analyticsLogger, ICalvelixCertificateValidator certificateValidator,
            IDependenciesProvider dependenciesProvider) : base(fileSystemService)
        {
            _certificateValidator = certificateValidator;
            _analyticsLogger = analyticsLogger;
            _dependenciesProvider = dependenciesProvider;
        }

        protected override IEnumerable<ValidationData> GetValidationData()
        {
            yield return new ValidationData()
            {
                Validator = _certificateValidator,
                Providers = new IDependenciesProvider[] { _dependenciesProvider },
                Exclusions = Array.Empty<string>()
            };
        }

        /// <summary>
        /// Reporting is synchronous, so the returned task is already completed.
        /// </summary>
        protected override Task OnValidationFinished(string[] unverifiedFiles)
        {
            SendValidationAnalytics(unverifiedFiles);
            return Task.CompletedTask;
        }

        private void SendValidationAnalytics(string[] unverifiedFiles)
        {
            // An empty list sends no event, so only runs with unverified files are reported.
            if (unverifiedFiles.Length == 0)
            {
                return;
            }
            
            // All names go into one property value; for example, ["a.dll", "b.dll"] becomes
            // "a.dll,b.dll", and a name that itself contains a comma cannot be told apart in that
            // string.
            string unverifiedFilesString = string.Join(',', unverifiedFiles);
            _analyticsLogger.Event("Common_DependencyValidationFailed",
                new PropertyDictionary
                {
                    ["DependencyValidationFailedWith"] = unverifiedFilesString,
                });
        }
    }
}
