/*
 * Carries a set of feature names, each mapped to a true or false flag.
 */
using System.Collections.Generic;

namespace Calvelix.ServiceContracts.Diagnostics.Models;

public record FeatureStatus
{
    public required Dictionary<string, bool> Features { get; init; }
}
