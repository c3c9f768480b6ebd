/*
 * Runs a command through ProcessStarter and turns the run into a text log of standard output and
 * error output. When the run doesn't succeed, an error marker and the exit code are added.
 */
using System.Text;

namespace BrivaRia.Managers.Diagnostics.Processing;

public class ProcessOutputLogsProvider
{
    private readonly ProcessStarter _processStarter;

    public ProcessOutputLogsProvider(ProcessStarter processStarter)
    {
        _processStarter = processStarter;
    }

    public string GetLog(string command, string args = "")
    {
        var builder = new StringBuilder();
        // A TimeoutException from the starter isn't caught here and reaches the caller.
        var execution = _processStarter.Cmd(command, args);
        // Without an exit code there is no result to log, so a short failure message is returned
        // instead.
        if (!execution.ExitCode.HasValue)
        {
            return $"Failed to execute {command} {args}";
        }
        builder.AppendLine(execution.Output);
        if (!execution.Succeeded)
        {
            builder.AppendLine("ERROR OUTPUT:");
        }
        builder.AppendLine(execution.ErrorOutput);
        if (!execution.Succeeded)
        {
            builder.AppendLine($"Exit code: {execution.ExitCode}");
        }

        return builder.ToString();
    }
}
