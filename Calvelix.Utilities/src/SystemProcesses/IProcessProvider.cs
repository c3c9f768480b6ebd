/*
 * Looks up ProcessDetails by process id, executable path or Windows Store app name, and reports a
 * failed lookup through a FluentResults Result.
 */
using FluentResults;

namespace Calvelix.Utilities.SystemProcesses;

public interface IProcessProvider
{
    public Result<ProcessDetails> GetProcessDetailsById(int processId);

    public Result<ProcessDetails> GetProcessDetailsByPath(string path);

    public Result<ProcessDetails> GetWindowsStoreProcessDetailsByName(string name);
}
