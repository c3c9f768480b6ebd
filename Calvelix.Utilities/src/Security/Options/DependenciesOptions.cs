/*
 * Carries the directory path that limits which loaded modules count as dependencies.
 */
namespace Calvelix.Utilities.Security.Options;

public record DependenciesOptions
{
    public required string AppDirectory { get; init; }
}
