/*
 * Init-only event record holding an updater result, a boolean flag and a finish timestamp.
 */
using Calvelix.AntivirusService.Contracts.Update.Models;

namespace Calvelix.AntivirusService.Contracts.Update.Events;

/// <summary>
///     Represents completed update process.
/// </summary>
public record UpdateCompleted
{
    public UpdaterResult Result { get; init; }

    public bool UpdateBySystem { get; init; }

    public DateTime FinishedAt { get; init; }
}
