/*
 * Feature states; Unhandled is the default value, ahead of NotApplicable, On and Off.
 */
namespace Calvelix.Domain.Features.FeaturesAvailability;

public enum FeatureState
{
    Unhandled,
    NotApplicable,
    On,
    Off
}
