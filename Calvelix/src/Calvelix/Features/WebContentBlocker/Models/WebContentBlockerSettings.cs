using System;
using System.Collections.Generic;

namespace Calvelix.Features.WebContentBlocker.Models;

/// <summary>
/// The web content blocker's settings as the app holds them: the device's name, whether blocking
/// is on, whether the settings are protected by the two-step check, and the blocked categories.
/// </summary>
public record WebContentBlockerSettings
{
    public required string DeviceName { get; init; }
    public required bool IsEnabled { get; init; }
    public required bool IsProtected { get; init; }
    public required List<Guid> BlockedWebCategoryIds { get; init; }
}
