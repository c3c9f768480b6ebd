/*
 * Runs a command through ProcessStarter and turns the resulting ExecutionInfo into readable log
 * text.
 */
using System.Text;

namespace BrivaRia.Managers.Diagnostics.Processing
{
    public class ProcessOutputLogsProvider
    {
        private readonly ProcessStarter _processStarter;

        public ProcessOutputLogsProvider(ProcessStarter processStarter)
        {
            _processStarter = processStarter;
        }

        public string GetLog(string command, string args = "") {
            var sb = new StringBuilder();
            var status = _processStarter.Cmd(command, args);
            // A null exit code is treated as the process not having started, so only a short
            // message naming the command is returned.
            if (status.ExitCode != null) {
                sb.AppendLine(status.Output);
                if (!status.Succeeded) {
                    sb.AppendLine("Background process failed");
                }
                sb.AppendLine(status.ErrorOutput);
            } else {
                return "Process could not started " + command + " " + args;
            }
            // A failed run yields output, a failure line, error output and then the exit code. For
            // example, exit code 3 ends with "Process ended with exit code 3".
            if (!status.Succeeded) {
                sb.AppendLine($"Process ended with exit code {status.ExitCode}");
            }
            return sb.ToString();
        }
    }
}
