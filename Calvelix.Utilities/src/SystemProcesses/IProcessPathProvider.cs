/*
 * Declares looking up a process's path from its numeric identifier.
 */
namespace Calvelix.Utilities.SystemProcesses;

public interface IProcessPathProvider
{
    string GetProcessPath(int processId);
}
