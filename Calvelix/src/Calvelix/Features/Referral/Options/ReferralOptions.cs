/*
 * Declares the referral sync interval and cache duration, plus their configuration section name,
 * which nameof makes "ReferralOptions".
 */
using Microsoft.Extensions.Configuration;

namespace Calvelix.Features.Referral.Options;

public record ReferralOptions
{
	public const string ConfigurationSection = nameof(ReferralOptions);

	public required TimeSpan ReferralInfoSyncInterval { get; init; }

	public required TimeSpan ReferralInfoCacheDuration { get; init; }
}
