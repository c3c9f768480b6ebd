/*
 * Holds two required feature flags and a constant naming their settings section.
 */
namespace Calvelix.Domain.Application;

public record Arm64Options
{
    public const string SectionName = "operatingSystemOptions";

    public required bool IsMultiHopEnabled { get; init; }

    public required bool IsIpRotatorEnabled { get; init; }
}
