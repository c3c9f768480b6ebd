/*
 * Named experiment with its assigned variant and config text, all required strings.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.FeatureAvailability;

public record Experiment
{
	public required string Name { get; init; }

	public required string Variant { get; init; }

	public required string Config { get; init; }
}
