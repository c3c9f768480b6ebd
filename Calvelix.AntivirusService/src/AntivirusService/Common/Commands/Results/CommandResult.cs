/*
 * Outcome of a command; Failed is simply the negation of WasSuccessful.
 */
namespace Calvelix.AntivirusService.Common.Commands.Results;

public record CommandResult
{
    public required bool WasSuccessful { get; init; }
    public bool Failed => !WasSuccessful;
}
