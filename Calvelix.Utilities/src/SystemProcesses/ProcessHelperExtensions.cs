using System.Diagnostics;

namespace Calvelix.Utilities.SystemProcesses;

public static class ProcessHelperExtensions
{
    /// <summary>
    /// Runs the process hidden and gives its exit code, or -1 when it has not ended within the timeout.
    /// </summary>
    public static async Task<int> StartWithResponse(this IProcessHelper processHelper, string fileName,
        string arguments, Action<string> errorCallback, int timeoutInMs)
    {
        Task<int> run = processHelper.RunProcess(fileName, arguments, _ => { },
            (_, message) => errorCallback(message), ProcessWindowStyle.Hidden);
        Task finished = await Task.WhenAny(run, Task.Delay(timeoutInMs));
        return finished == run ? await run : -1;
    }

    /// <summary>
    /// Runs the command and returns its exit code; output and error lines go to the two callbacks.
    /// </summary>
    public static Task<int> Execute(this IProcessHelper processHelper, string command, string arguments,
        Action<string> outputReceived, Action<string> errorReceived) =>
        processHelper.RunProcess(command, arguments, outputReceived, (exception, message) => errorReceived(message ?? exception?.Message));

    public static Task<int> RunAsync(this IProcessHelper processHelper, string command, string arguments, Action<string> outputReceived) =>
        processHelper.RunProcess(command, arguments, outputReceived, (_, _) => { });
}
