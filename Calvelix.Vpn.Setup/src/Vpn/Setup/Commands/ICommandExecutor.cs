/*
 * Runs a command chosen by name and reports the outcome as a FluentResults Result.
 */
using FluentResults;

namespace Calvelix.Vpn.Setup.Commands;

public interface ICommandExecutor
{
    Task<Result> Execute(string commandName);
}
