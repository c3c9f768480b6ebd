/*
 * Maps each feature name to a boolean; required, so every initializer must set Features.
 */
using System.Collections.Generic;

namespace Calvelix.AntivirusService.Features.Diagnostics.Models;

public record FeatureStatus
{
    public required Dictionary<string, bool> Features { get; init; }
}
