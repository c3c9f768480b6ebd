using System;
using Microsoft.Win32;

namespace Calvelix.Application;

/// <summary>
/// Lets the user pick files or a folder with the system dialogs. A cancelled dialog gives no
/// files, or no folder (null).
/// </summary>
public class FileDialogManager : IFileDialogManager
{
    public string[] GetFileNames()
    {
        var dialog = new OpenFileDialog { Multiselect = true };
        return dialog.ShowDialog() == true ? dialog.FileNames : Array.Empty<string>();
    }

    public string[] GetFiles(string defaultExtension, string filter, bool isMultiSelect = true)
    {
        var dialog = new OpenFileDialog
        {
            DefaultExt = defaultExtension,
            Filter = filter,
            Multiselect = isMultiSelect
        };
        return dialog.ShowDialog() == true ? dialog.FileNames : Array.Empty<string>();
    }

    public string GetDirectoryPath()
    {
        var dialog = new OpenFolderDialog();
        return dialog.ShowDialog() == true ? dialog.FolderName : null;
    }
}
