/*
 * Declares an asynchronous contract that runs a command by name and returns a result.
 */
using FluentResults;

namespace TelleRen.Setup.Commands
{
    public interface ICommandExecutor
    {
        Task<Result> Execute(string commandName);
    }
}
