/*
 * Looks up ProcessDetails by process id, by path, or by Windows Store app name.
 */
namespace Calvelix.Utilities.SystemProcesses
{
    public interface IProcessProvider
    {
        ProcessDetails GetProcessDetailsById(int processId);

        ProcessDetails GetProcessDetailsByPath(string path);

        ProcessDetails GetWindowsStoreProcessDetailsByName(string name);
    }
}
