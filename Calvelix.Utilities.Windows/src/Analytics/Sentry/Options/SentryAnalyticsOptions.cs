/*
 * Settings record for Sentry analytics, keyed by the section name below; every property is
 * required, so each object initializer must set all five.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Utilities.Windows.Analytics.Sentry.Options;

public record SentryAnalyticsOptions
{
	public const string ConfigurationSection = "SentryAnalytics";

	public required string Dsn { get; init; }

	public required bool IsEnabled { get; init; }

	public required double TracesSampleRate { get; init; }

	public required double SampleRate { get; init; }

	public required string CacheDirectoryPath { get; init; }
}
