/*
 * Holds the constant SectionName and one required boolean flag as immutable options.
 */
namespace Calvelix.AntivirusService.Common.Options;

public record AntivirusOptions
{
    public const string SectionName = "antivirusOptions";

    public required bool IsNewAntivirusDesignEnabled { get; init; }
}
