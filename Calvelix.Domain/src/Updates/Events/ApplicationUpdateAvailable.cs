/*
 * Event record announcing an available update by title, description and release stage, all
 * required at initialization.
 */
#region

using Calvelix.Utilities.AppVersion.Models;

#endregion

namespace Calvelix.Domain.Updates.Events;

public record ApplicationUpdateAvailable
{
    public required string Title { get; init; }

    public required string Description { get; init; }

    public required ReleaseStage ReleaseStage { get; init; }
}
