using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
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

    /// <summary>
    /// Raised with each line that a process started by StartAsClient writes.
    /// </summary>
    public event Action<string> DataReceived;

    /// <summary>
    /// Runs the command as the given identity and yields its exit code; its output goes to
    /// DataReceived.
    /// </summary>
    public Task<int> StartAsClient(WindowsIdentity identity, string fileName, string arguments, string workingDirectory);

    public Task<string> RunProcessWithLogging(
        string command,
        string arguments,
        ProcessWindowStyle processWindowStyle = ProcessWindowStyle.Normal);
}
