namespace Calvelix.Dialogs.Messages;

/// <summary>
/// Shows or hides the shade over the main window while a dialog is open.
/// </summary>
public record ShowOverlayMessage(bool IsShow);
