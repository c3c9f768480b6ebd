/*
 * Tracks web content blocker onboarding state reactively through IStateTracker. It adds async
 * operations to update the device name and the selected category ids, or to reset the state.
 */
using Calvelix.Common.StateTracking;
using Calvelix.Features.WebContentBlocker.StateTrackers.States;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Features.WebContentBlocker.StateTrackers;

public interface IWebContentBlockerOnboardingStateTracker : IStateTracker<WebContentBlockerOnboardingState>
{
    Task UpdateDeviceName(string deviceName);
    Task UpdateSelectedCategoryIds(List<Guid> selectedCategoryIds);
    Task ResetState();
}
