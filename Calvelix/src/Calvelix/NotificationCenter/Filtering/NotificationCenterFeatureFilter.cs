/*
 * Decides whether a notification's feature filters match the current feature settings.
 * GoesThroughAllFilters compares five required states (kill switch, clean web, no borders, auto
 * connect, IP rotator) with the live flag that each injected observer reports. It joins them with
 * &&, so one mismatch rejects the notification and the checks after it are skipped. Each
 * per-feature helper passes its required state and the current flag to HandleFeatureState, which
 * turns the pair into a boolean. The class keeps no state of its own beyond the observers.
 */
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Settings.Observers;

namespace Calvelix.NotificationCenter.Filtering;

public class NotificationCenterFeatureFilter : INotificationCenterFeatureFilter
{
    private readonly IKillSwitchObserver _killSwitchObserver;
    private readonly ICleanWebObserver _cleanWebObserver;
    private readonly INoBordersObserver _noBordersObserver;
    private readonly IAutoConnectObserver _autoConnectObserver;
    private readonly IIpRotatorObserver _ipRotatorObserver;

    public NotificationCenterFeatureFilter(IKillSwitchObserver killSwitchObserver, ICleanWebObserver cleanWebObserver,
        INoBordersObserver noBordersObserver, IAutoConnectObserver autoConnectObserver, IIpRotatorObserver ipRotatorObserver)
    {
        _killSwitchObserver = killSwitchObserver;
        _cleanWebObserver = cleanWebObserver;
        _noBordersObserver = noBordersObserver;
        _autoConnectObserver = autoConnectObserver;
        _ipRotatorObserver = ipRotatorObserver;
    }

    public bool GoesThroughAllFilters(NotificationCenterFeatureFilters featureFilters)
    {
        // A notification with no filters is shown whatever the feature state.
        if (featureFilters is null) return true;
        
        // Example: the kill switch is required On and clean web Off, and both features are
        // enabled. The first check gives true and the second gives false, so the result is false
        // and the last three are never evaluated.
        return IsSuitableKillSwitchState(featureFilters.RequiredKillSwitchState) &&
               IsSuitableCleanWebState(featureFilters.RequiredCleanWebState) &&
               IsSuitableNoBordersState(featureFilters.RequiredNoBordersState) &&
               IsSuitableAutoConnectState(featureFilters.RequiredAutoConnectState) &&
               IsSuitableIpRotatorState(featureFilters.RequiredIpRotatorState);
    }

    /// <summary>
    /// Reads the observer's flag at each call, so results follow setting changes without any
    /// caching here.
    /// </summary>
    private bool IsSuitableKillSwitchState(FeatureState requiredState) => HandleFeatureState(requiredState, _killSwitchObserver.IsKillSwitchEnabled);

    private bool IsSuitableCleanWebState(FeatureState requiredState) => HandleFeatureState(requiredState, _cleanWebObserver.IsCleanWebEnabled);

    private bool IsSuitableNoBordersState(FeatureState requiredState) => HandleFeatureState(requiredState, _noBordersObserver.IsEnabled);

    private bool IsSuitableAutoConnectState(FeatureState requiredState) => HandleFeatureState(requiredState, _autoConnectObserver.IsAutoConnectEnabled);

    private bool IsSuitableIpRotatorState(FeatureState requiredState) => HandleFeatureState(requiredState, _ipRotatorObserver.IsOn);

    private static bool HandleFeatureState(FeatureState requiredState, bool isEnabled)
    {
        // NotApplicable accepts either state, On needs the feature on, and Off needs it off. For
        // example, Off with the feature on gives false. Any other value hides the message.
        return requiredState switch
        {
            FeatureState.NotApplicable => true,
            FeatureState.On => isEnabled,
            FeatureState.Off => !isEnabled,
            _ => false
        };
    }
}
