/*
 * Feature state values; Unhandled comes first, so it is the default with value zero.
 */
namespace Calvelix.Domain.Features;

public enum FeatureState
{
    Unhandled,
    NotApplicable,
    On,
    Off,
}
