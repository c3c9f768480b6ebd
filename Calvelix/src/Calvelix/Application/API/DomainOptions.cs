/*
 * Holds two subdomain names read from the configuration section named below.
 */
namespace Calvelix.Application.API;

public record DomainOptions
{
	public const string ConfigurationSection = "domainOptions";

	/// <summary>
	/// Defaults to null despite the non-nullable type until an initializer sets it.
	/// </summary>
	public string MyCalvelixSubDomain { get; init; } = null!;

	public string OrderCalvelixSubDomain { get; init; } = null!;
}
