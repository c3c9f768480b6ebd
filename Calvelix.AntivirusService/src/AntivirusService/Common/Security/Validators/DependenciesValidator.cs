/*
 * Validates the service's dependency files in two groups, each checked by its own certificate
 * validator, and reports any files that fail as one analytics event. The class supplies two hooks:
 * GetValidationData yields the groups, and OnValidationFinished receives the paths that were not
 * verified. The external engine provider is used twice, once as the first group's only provider
 * and once as the source of the second group's exclusions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.Security.Providers;
using Calvelix.Utilities.Security.Validators;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Common.Security.Validators;

public class DependenciesValidator : DependenciesValidatorBase
{
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IDalrotiaCertificateValidator _externalAvDependenciesValidator;
    private readonly IDependenciesProvider _externalAvDependenciesProvider;
    private readonly ICalvelixCertificateValidator _dependenciesValidator;
    /// <summary>
    /// Holds every provider other than the external engine one. Because the constructor uses
    /// params, the container may pass any number of them, including none.
    /// </summary>
    private readonly IDependenciesProvider[] _dependenciesProviders;

    public DependenciesValidator(
        IFileSystemService fileSystemService,
        IAnalyticsLogger analyticsLogger,
        IDalrotiaCertificateValidator externalAvDependenciesValidator,
        IDependenciesProvider externalAvDependenciesProvider,
        ICalvelixCertificateValidator dependenciesValidator,
        params IDependenciesProvider[] dependenciesProviders)
        : base(fileSystemService)
    {
        _analyticsLogger = analyticsLogger;
        _externalAvDependenciesValidator = externalAvDependenciesValidator;
        _externalAvDependenciesProvider = externalAvDependenciesProvider;
        _dependenciesValidator = dependenciesValidator;
        _dependenciesProviders = dependenciesProviders;
    }

    /// <summary>
    /// There are two passes. The external engine files are checked by their own certificate
    /// validator. The Calvelix pass then excludes those same files, so no file is checked against
    /// the wrong certificate.
    /// </summary>
    protected override IEnumerable<ValidationData> GetValidationData()
    {
        yield return new()
        {
            Validator = _externalAvDependenciesValidator,
            Providers = [_externalAvDependenciesProvider],
            Exclusions = [],
        };

        // The exclusions are read from the external provider when this group is enumerated, so a
        // path listed by both that provider and one in _dependenciesProviders is checked only in
        // the first group.
        yield return new()
        {
            Validator = _dependenciesValidator,
            Providers = _dependenciesProviders,
            Exclusions = _externalAvDependenciesProvider.GetDependencies(),
        };
    }

    protected override Task OnValidationFinished(string[] unverifiedFiles)
    {
        SendValidationAnalytics(unverifiedFiles);

        return Task.CompletedTask;
    }

    private void SendValidationAnalytics(string[] unverifiedDependencies)
    {
        // An empty result sends nothing, so the event is logged only when at least one file fails.
        if (unverifiedDependencies.Length == 0)
        {
            return;
        }

        // Paths are joined with commas and no spaces, so two failures become "a.dll,b.exe" in a
        // single property.
        var formattedDependencies = string.Join(',', unverifiedDependencies);

        _analyticsLogger.Event("Common_DependencyValidationFailed", new PropertyDictionary
        {
            ["DependencyValidationFailedWith"] = formattedDependencies,
        });
    }
}
