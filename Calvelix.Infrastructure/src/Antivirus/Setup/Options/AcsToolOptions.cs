/*
 * Holds the path to the ACS tool, which must be set.
 */
using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure.Antivirus.Setup.Options;

public record AcsToolOptions
{
    public required string AcsToolPath { get; init; }
}
