/*
 * Contract for running one setup command by name and returning its outcome.
 */
using FluentResults;

namespace Calvelix.Setup.Commands;

public interface ICommandExecutor
{
    Task<Result> Execute(string commandName);
}
