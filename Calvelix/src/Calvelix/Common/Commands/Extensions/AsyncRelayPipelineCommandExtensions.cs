using System;
using System.Threading.Tasks;

namespace Calvelix.Common.Commands.Extensions
{
    /// <summary>
    /// Fluent helpers for building pipeline commands.
    /// </summary>
    public static class AsyncRelayPipelineCommandExtensions
    {
        /// <summary>
        /// Register async action to run before command execution.
        /// </summary>
        /// <param name="command">Command to register handler on</param>
        /// <param name="action">Method to perform</param>
        public static IAsyncRelayPipelineCommand WithPreExecuteAction(
            this IAsyncRelayPipelineCommand command,
            Func<Task> action)
        {
            // Returns the same command instance so registrations can be chained.
            command.AddPreExecuteAction(action);
            return command;
        }
    }
}
