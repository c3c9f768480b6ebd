namespace Calvelix.Dialogs.Progress;

/// <summary>
/// What a progress dialog shows while its work runs.
/// </summary>
public record ProgressDialogModel
{
    public string? Text { get; init; }
}
