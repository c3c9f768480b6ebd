/*
 * A command's success flag, with Failed as its negation.
 */
namespace Calvelix.Utilities.Common.Commands.Results;

public record CommandResult
{
    public required bool WasSuccessful { get; init; }
    public bool Failed => !WasSuccessful;
}
