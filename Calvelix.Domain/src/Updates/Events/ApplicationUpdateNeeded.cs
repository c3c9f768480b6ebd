/*
 * Event record for a needed update, requiring title, description and release stage at
 * initialization.
 */
#region

using Calvelix.Utilities.AppVersion.Models;

#endregion

namespace Calvelix.Domain.Updates.Events;

public record ApplicationUpdateNeeded
{
    public required string Title { get; init; }

    public required string Description { get; init; }

    public required ReleaseStage ReleaseStage { get; init; }
}
