/*
 * File dialog operations that return selected paths; GetFiles allows multiple selection unless
 * told otherwise.
 */
namespace Calvelix.Application;

public interface IFileDialogManager
{
    public string[] GetFileNames();
    string[] GetFiles(string defaultExtension, string filter, bool isMultiSelect = true);
    string GetDirectoryPath();
}
