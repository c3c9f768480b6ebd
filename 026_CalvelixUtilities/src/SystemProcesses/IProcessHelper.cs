using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Calvelix.Utilities.SystemProcesses;

public interface IProcessHelper
{
    /// <summary>
    /// Disposable like every IProcess, so the caller disposes it.
    /// </summary>
    public IProcess GetCurrentProcess();

    public List<string> GetProcessDependencies(IProcess process);

    public string GetCurrentProcessFileName();

    public string GetCurrentProcessName();

    /// <summary>
    /// Returns an array of disposable processes; dispose each one.
    /// </summary>
    public IProcess[] GetProcessesByName(string processName);

    public Task KillProcessByName(string processName);

    /// <summary>
    /// Reports output through outputLogger and yields an int; the overload below returns
    /// ProcessOutput instead.
    /// </summary>
    public Task<int> RunProcess(
        string command,
        string arguments,
        Action<string> outputLogger,
        Action<Exception, string> errorLogger,
        ProcessWindowStyle processWindowStyle = ProcessWindowStyle.Normal);

    public Task<ProcessOutput> RunProcess(
        string command,
        string arguments,
        Action<Exception, string> errorLogger,
        ProcessWindowStyle processWindowStyle = ProcessWindowStyle.Normal);

    public Task<string> RunProcessWithLogging(
        string command,
        string arguments,
        ProcessWindowStyle processWindowStyle = ProcessWindowStyle.Normal);
}
