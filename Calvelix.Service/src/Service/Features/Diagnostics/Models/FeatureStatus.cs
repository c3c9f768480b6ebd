/*
 * Service-side record mapping each feature name to a boolean status flag.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Service.Features.Diagnostics.Models;

public record FeatureStatus
{
    public required Dictionary<string, bool> Features { get; init; }
}
