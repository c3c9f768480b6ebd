namespace Calvelix.AntivirusService.Features.License.Options;

public record AntivirusLicenseOptions
{
    /// <summary>
    /// The section name is the type name, so renaming this record changes the configuration key it
    /// is read under.
    /// </summary>
    public const string ConfigurationSection = nameof(AntivirusLicenseOptions);

    /// <summary>
    /// Defines time interval for license checking logic.
    /// </summary>
    public required TimeSpan LicenseCheckInterval { get; init; }

    /// <summary>
    /// Defines number of days in advance to start licence renewal.
    /// </summary>
    public required int LicenseValidityDaysToStartRenewal { get; init; }

    /// <summary>
    /// Defines no-operation delay after license update request was executed.
    /// </summary>
    public required TimeSpan DelayAfterUpdate { get; init; }
}
