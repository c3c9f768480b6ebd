/*
 * Keeps the onboarding input, meaning the device name and selected category ids, as an immutable
 * state record in the StateTrackerBase. Each change goes through UpdateState with a function that
 * builds a new record using a `with` copy. ResetState swaps in a fresh initial state.
 */
using Calvelix.Common.StateTracking;
using Calvelix.Features.WebContentBlocker.StateTrackers.States;

namespace Calvelix.Features.WebContentBlocker.StateTrackers;

public class WebContentBlockerOnboardingStateTracker
    : StateTrackerBase<WebContentBlockerOnboardingState>, IWebContentBlockerOnboardingStateTracker
{
    public WebContentBlockerOnboardingStateTracker() : base(GetInitialState())
    {
    }
    
    public Task ResetState()
    {
        return UpdateState(_ => GetInitialState());
    }

    public Task UpdateDeviceName(string deviceName)
    {
        return UpdateState(a => a with
        {
            DeviceName = deviceName
        });
    }

    public Task UpdateSelectedCategoryIds(List<Guid> selectedCategoryIds)
    {
        // The caller's list instance is stored as is, so later changes to that list show up in the
        // state.
        return UpdateState(a => a with
        {
            SelectedCategoryIds = selectedCategoryIds
        });
    }
    
    /// <summary>
    /// A new empty list is built on each call, so a reset never reuses the list from an earlier
    /// onboarding.
    /// </summary>
    private static WebContentBlockerOnboardingState GetInitialState() => new()
    {
        DeviceName = string.Empty,
        SelectedCategoryIds = new List<Guid>()
    };
}
