/*
 * Plugs the service's dependency checks into DependenciesValidatorBase. It supplies one validation
 * set that pairs the certificate validator with every injected dependencies provider and has no
 * exclusions. OnValidationFinished turns the list of unverified files it receives into a single
 * analytics event.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.Security.Providers;
using Calvelix.Utilities.Security.Validators;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Common.Security.Validators;

public class DependenciesValidator : DependenciesValidatorBase
{
    private readonly ICalvelixCertificateValidator _certificateValidator;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IDependenciesProvider[] _dependenciesProviders;

    /// <summary>
    /// Because the providers are a params array, callers may pass any number of them; passing none
    /// gives an empty array rather than null.
    /// </summary>
    public DependenciesValidator(IFileSystemService fileSystemService,
        IAnalyticsLogger analyticsLogger,
        ICalvelixCertificateValidator certificateValidator,
        params IDependenciesProvider[] dependenciesProviders) : base(fileSystemService)
    {
        _certificateValidator = certificateValidator;
        _analyticsLogger = analyticsLogger;
        _dependenciesProviders = dependenciesProviders;
    }

    /// <summary>
    /// Yields exactly one entry, so the files from every provider are checked by the same
    /// certificate validator, with an empty exclusion collection.
    /// </summary>
    protected override IEnumerable<ValidationData> GetValidationData()
    {
        yield return new ValidationData
        {
            Validator = _certificateValidator,
            Providers = _dependenciesProviders,
            Exclusions = []
        };
    }

    protected override Task OnValidationFinished(string[] unverifiedFiles)
    {
        SendValidationAnalytics(unverifiedFiles);
        return Task.CompletedTask;
    }

    private void SendValidationAnalytics(string[] unverifiedFiles)
    {
        // No event is sent when no file is unverified; otherwise names are comma-joined, e.g.
        // [a.dll, b.dll] becomes "a.dll,b.dll" in the DependencyValidationFailedWith property.
        if (unverifiedFiles.Length == 0)
        {
            return;
        }

        var unverifiedFilesList = string.Join(',', unverifiedFiles);
        _analyticsLogger.Event("Common_DependencyValidationFailed",
            new PropertyDictionary { ["DependencyValidationFailedWith"] = unverifiedFilesList });
    }
}
