/*
 * Immutable settings subset of WebContentBlockerConfigData, produced by
 * WebContentBlockerDataMapper.Map without the device identifiers or State.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public record WebContentBlockerSettingsData
{
    [SetsRequiredMembers]
    protected WebContentBlockerSettingsData(WebContentBlockerSettingsData original)
    {
        DeviceName = original.DeviceName;
        IsEnabled = original.IsEnabled;
        IsProtected = original.IsProtected;
        // Copies only the list reference, so a `with` copy and its original read and mutate the
        // same list.
        BlockedWebCategoryIds = original.BlockedWebCategoryIds;
    }

    public WebContentBlockerSettingsData()
    {
    }

    public required string DeviceName { get; init; }
    public required bool IsEnabled { get; init; }
    public required bool IsProtected { get; init; }
    /// <summary>
    /// Init-only blocks reassigning the list, but its contents stay mutable. Record equality
    /// compares the list by reference.
    /// </summary>
    public required List<Guid> BlockedWebCategoryIds { get; init; }
}
