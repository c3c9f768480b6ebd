using Microsoft.Win32;
using Calvelix.Utilities.Functional;

namespace Calvelix.Application;

/// <summary>
/// Lets the user pick a folder; the description is the dialog's title. A cancelled dialog gives
/// None.
/// </summary>
public class DirectoryManager : IDirectoryManager
{
    public Option<string> SelectDirectory(string description)
    {
        var dialog = new OpenFolderDialog { Title = description };
        return dialog.ShowDialog() == true ? Option<string>.Some(dialog.FolderName) : Option<string>.None;
    }
}
