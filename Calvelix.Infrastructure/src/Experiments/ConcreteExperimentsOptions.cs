/*
 * Configuration shape, bound under the "Experiments" section, listing experiments whose fetched
 * values are replaced by these entries.
 */
using System.Collections.Generic;
using Calvelix.Domain.Experiments.Models;

namespace Calvelix.Infrastructure.Experiments;

public record ConcreteExperimentsOptions
{
    public const string SectionName = "Experiments";
    public required IReadOnlyList<Experiment> ExperimentsToOverride { get; init; } = new List<Experiment>();
}
