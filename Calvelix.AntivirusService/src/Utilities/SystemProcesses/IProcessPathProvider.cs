/*
 * Resolves a path string for a process id.
 */
namespace Calvelix.Utilities.SystemProcesses
{
    public interface IProcessPathProvider
    {
        string GetProcessPath(int processId);
    }
}
