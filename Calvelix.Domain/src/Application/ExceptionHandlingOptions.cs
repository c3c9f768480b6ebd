/*
 * Holds one required flag for showing a message on exceptions, and its settings section name.
 */
namespace Calvelix.Domain.Application;

public record ExceptionHandlingOptions
{
    public const string SectionName = "exceptionHandlingOptions";

    public required bool ShowMessageOnException { get; init; }
}
