namespace Calvelix.TrayPopUp.ViewModels;

/// <summary>
///     Provides tray popup open/close status.
/// </summary>
public interface ITrayPopupStatusProvider
{
    /// <summary>
    ///     Determines whether the popup is open or not.
    /// </summary>
    /// <returns>True if popup is open, false otherwise.</returns>
    bool IsOpen();
}
