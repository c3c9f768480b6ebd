/*
 * Carries one required flag that callers must set when constructing the object.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.CleanWeb;

public class CleanWebData
{
	public required bool IsCleanWebEnabled { get; init; }
}
