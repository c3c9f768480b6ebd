/*
 * Onboarding state implementing IState that holds a device name and the chosen category Guids.
 */
using System;
using System.Collections.Generic;
using Calvelix.Common.StateTracking;

namespace Calvelix.Features.WebContentBlocker.StateTrackers.States
{
    public record WebContentBlockerOnboardingState : IState
    {
        public required string DeviceName { get; init; }
        /// <summary>
        /// Init-only fixes the list reference, but items can still be added or removed.
        /// </summary>
        public required List<Guid> SelectedCategoryIds { get; init; }
    }
}
