using Caliburn.Micro;

namespace Calvelix.Dialogs;

/// <summary>
/// Opens a Caliburn.Micro screen in its own dialog window.
/// </summary>
public interface IDialogWindowManager
{
    void ShowDialogWindow(Screen screen);
}
