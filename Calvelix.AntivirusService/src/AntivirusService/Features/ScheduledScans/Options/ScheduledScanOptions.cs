using System;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Options;

/// <summary>
/// Represents the settings under <see cref="ConfigurationSection"/> in the service context appsettings JSON file.
/// </summary>
/// <remarks>
/// <para>
/// It has to be class because it is constructed via <see cref="Microsoft.Extensions.Configuration.ConfigurationBinder" />.
/// </para>
/// <para>
/// We are using <see cref="Microsoft.Extensions.Configuration.ConfigurationBinder" /> for <b>all</b> options classes in <b>all</b> projects (excluding MSI and Installer)
/// to bind configuration dynamically, avoid boilerplate mappings and stuff.
/// </para>
/// <para>
/// Also notice the inner workings of the <see cref="Microsoft.Extensions.Configuration.ConfigurationBinder" />
/// which makes <c>required</c> members not required, because it validates if the access level of the members
/// is same as the level of the initializer (such as private members are initialized with private deserializer);
/// otherwise, required members will be ignored, and they will be not required.
/// </para>
/// </remarks>
public record ScheduledScanOptions
{
    /// <summary>
    /// The section key is the record's type name, so renaming the record changes which appsettings
    /// section gets read; the JSON key must be renamed with it.
    /// </summary>
    public const string ConfigurationSection = nameof(ScheduledScanOptions);

    /// <summary>
    /// Bound from a TimeSpan string, for example "00:00:30" for thirty seconds.
    /// </summary>
    public required TimeSpan SchedulingStartDelay { get; init; }

    public required TimeSpan AfterScanCompletedScheduleDelay { get; init; }

    public required TimeSpan ScheduledScanStartingNotificationInterval { get; init; }
}
