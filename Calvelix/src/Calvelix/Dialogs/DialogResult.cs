namespace Calvelix.Dialogs;

/// <summary>
/// The choice a dialog was left with: Settings when its settings action was taken, Closed otherwise.
/// </summary>
public enum DialogResult
{
    Closed,
    Settings
}
