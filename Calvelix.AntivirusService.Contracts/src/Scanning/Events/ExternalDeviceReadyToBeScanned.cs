/*
 * Event record naming an external device by path and name; both strings are required at creation.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.AntivirusService.Contracts.Scanning.Events;

public record ExternalDeviceReadyToBeScanned
{
    public ExternalDeviceReadyToBeScanned()
    {
    }
    
    /// <summary>
    /// Lets this constructor satisfy both required members by copying them.
    /// </summary>
    [SetsRequiredMembers]
    protected ExternalDeviceReadyToBeScanned(ExternalDeviceReadyToBeScanned original)
    {
        DevicePath = original.DevicePath;
        DeviceName = original.DeviceName;
    }
    
    public required string DevicePath { get; init; }
    
    public required string DeviceName { get; init; }
}
