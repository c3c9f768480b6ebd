/*
 * Runs the Windows sc.exe tool with a caller-supplied argument string and turns a nonzero exit
 * code into a CommandFailureException. The command's printed lines are gathered only so that they
 * can be logged when the command fails.
 */
using NLog;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Vpn.Setup.Exceptions;
using System;
using System.Threading.Tasks;

namespace Calvelix.Vpn.Setup.Helpers
{
    public class ServiceControllerHelper : IServiceControllerHelper
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IProcessHelper _processHelper;

        public ServiceControllerHelper(IProcessHelper processHelper)
        {
            _processHelper = processHelper;
        }

        public async Task ExecuteServiceControllerCommand(string command)
        {
            // Both callbacks append to this one buffer, so every line the process reports ends up
            // in a single text.
            var output = "";
            var exitCode = await _processHelper.RunProcess("sc.exe", command,
                o => { output += o + Environment.NewLine; },
                (_, o) => { output += o + Environment.NewLine; });

            // Zero is success. Any other code, such as 5, is logged with the collected output and
            // thrown inside a CommandFailureException whose ResultCode is 5.
            if (exitCode != 0)
            {
                _logger.Error(output);
                throw new CommandFailureException(exitCode, $"Failed to execute command: {command}. May require admin rights");
            }
        }
    }
}
