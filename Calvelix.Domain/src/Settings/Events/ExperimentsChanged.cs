/*
 * Record carrying a required read-only list of Experiment; record equality compares the list
 * reference, not its items.
 */
using Calvelix.Domain.Experiments.Models;

namespace Calvelix.Domain.Settings.Events;

public record ExperimentsChanged
{
    public required IReadOnlyList<Experiment> Experiments { get; init; }
}
