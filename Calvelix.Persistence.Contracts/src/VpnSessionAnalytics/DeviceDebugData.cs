using System.Collections.Generic;

namespace Calvelix.Persistence.Contracts.VpnSessionAnalytics;

/// <summary>
/// Not exported publicly
/// </summary>
public record DeviceDebugData
{
    /// <summary>
    /// Record equality compares the adapter list by reference, so two instances listing the same
    /// adapters are unequal unless they share one list.
    /// </summary>
    public required string DeviceCpu { get; init; }

    /// <summary>
    /// OS might return multiple adapters combined with comma. We should split that so it's easier to analyze
    /// </summary>
    /// <example>["Motorola 8x43936(MT7915) Wireless LAN Card NBS (Wi-Fi equivalent)"]</example>
    public required List<string> DeviceNetworkAdapters { get; init; }

    /// <summary>
    /// To determine the average speed our app can store logs on user's disk
    /// </summary>
    public required string DeviceSystemDriveModel { get; init; }
    public required long DeviceRamMegabytes { get; init; }
}
