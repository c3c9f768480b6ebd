/*
 * Record holding a required feature name; two instances with equal names compare equal by record
 * equality.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.FeatureFeedback.Models;

public record FeedbackFeature
{
    public required string Name { get; init; }
}
