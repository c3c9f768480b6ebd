/*
 * Immutable per-device web content blocker configuration. WebContentBlockerDataMapper.Map reduces
 * it to WebContentBlockerSettingsData, keeping only DeviceName, IsEnabled, IsProtected and
 * BlockedWebCategoryIds.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public record WebContentBlockerConfigData
{
    [SetsRequiredMembers]
    protected WebContentBlockerConfigData(WebContentBlockerConfigData original)
    {
        DeviceId = original.DeviceId;
        DeviceConfigId = original.DeviceConfigId;
        UserDeviceId = original.UserDeviceId;
        DeviceName = original.DeviceName;
        IsEnabled = original.IsEnabled;
        IsProtected = original.IsProtected;
        // This is a shallow copy: a `with` result shares the same list, so adding an ID through
        // either record changes both.
        BlockedWebCategoryIds = original.BlockedWebCategoryIds;
        State = original.State;
    }

    public WebContentBlockerConfigData()
    {
    }

    public required string DeviceId { get; init; }
    public required Guid DeviceConfigId { get; init; }
    public required Guid UserDeviceId { get; init; }
    public required string DeviceName { get; init; }
    public required bool IsEnabled { get; init; }
    public required bool IsProtected { get; init; }
    /// <summary>
    /// Generated record equality compares this list by reference, so two configs whose separate
    /// lists hold the same IDs are unequal.
    /// </summary>
    public required List<Guid> BlockedWebCategoryIds { get; init; }
    public required WebContentBlockerDeviceState State { get; init; }
}
