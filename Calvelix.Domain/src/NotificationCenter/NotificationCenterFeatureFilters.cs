/*
 * Holds the FeatureState that each of five features must have for a notification to apply. The
 * class only stores these states and compares nothing itself.
 */
using Calvelix.Domain.Features.FeaturesAvailability;

namespace Calvelix.Domain.NotificationCenter;

public class NotificationCenterFeatureFilters
{
    /// <summary>
    /// All five arguments have the same type, so passing them in the wrong order still compiles.
    /// The order must match the parameter names.
    /// </summary>
    public NotificationCenterFeatureFilters(
        FeatureState requiredKillSwitchState,
        FeatureState requiredCleanWebState,
        FeatureState requiredNoBordersState,
        FeatureState requiredAutoConnectState,
        FeatureState requiredIpRotatorState)
    {
        RequiredKillSwitchState = requiredKillSwitchState;
        RequiredCleanWebState = requiredCleanWebState;
        RequiredNoBordersState = requiredNoBordersState;
        RequiredAutoConnectState = requiredAutoConnectState;
        RequiredIpRotatorState = requiredIpRotatorState;
    }

    public FeatureState RequiredKillSwitchState { get; }
    public FeatureState RequiredCleanWebState { get; }
    public FeatureState RequiredNoBordersState { get; }
    public FeatureState RequiredAutoConnectState { get; }
    public FeatureState RequiredIpRotatorState { get; }
}
