/*
 * Record holding one location services settings status, compared by value.
 */
using Calvelix.WinRT.Abstractions.WindowsSettings.Enums;

namespace Calvelix.WinRT.Abstractions.WindowsSettings.LocationService;

public record LocationServicesStatusChanged
{
    /// <summary>
    /// Must be set at creation and cannot change afterward.
    /// </summary>
    public required LocationServicesSettingsStatus Status { get; init; }
}
