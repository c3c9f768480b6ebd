/*
 * Required retry delay and retry count for subscription checks, with the configuration section
 * named by SectionName.
 */
namespace Calvelix.API.Options;

public record SubscriptionApiOptions
{
	public const string SectionName = "subscriptionApiOptions";
	
	public required TimeSpan SubscriptionCheckRetryDelay { get; init; }
	public required int SubscriptionCheckRetryCount { get; init; }
}
