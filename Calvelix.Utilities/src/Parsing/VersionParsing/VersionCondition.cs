/*
 * Pairs a version with a predicate used to compare other versions against it.
 */
namespace Calvelix.Utilities.Parsing.VersionParsing;

public class VersionCondition(
    Version version,
    Func<Version, Version, bool> comparisonOperation
)
{
    public Version Version { get; } = version;
    public Func<Version, Version, bool> ComparisonOperation { get; } = comparisonOperation;
}
