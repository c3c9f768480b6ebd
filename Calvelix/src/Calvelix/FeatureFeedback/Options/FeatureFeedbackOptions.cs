/*
 * Settings record with two required init-only TimeSpan intervals and a constant holding its
 * configuration section name.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.FeatureFeedback.Options;

public record FeatureFeedbackOptions
{
    public const string ConfigurationSection = "FeatureFeedback";
    
	public required TimeSpan IntervalPerFeature { get; init; }

	public required TimeSpan IntervalPerFeatures { get; init; }
}
