/*
 * Immutable message asking the UI to show one onboarding tip: which tip view model type, in which
 * sidebar tab, at which position, where its pointer and the tip sit relative to the target, and
 * which step out of how many it is.
 */
using System;
using System.Windows.Controls;
using Calvelix.Sidebar;
using Calvelix.OverlayOnboarding.Enums;

namespace Calvelix.OverlayOnboarding.Messages
{
    public sealed class ShowOverlayOnboardingTip
    {
        /// <summary>
        /// Private so that Create&lt;T&gt; is the only way to build one, which ties
        /// TipViewModelType to OverlayOnboardingTip or a type derived from it.
        /// </summary>
        private ShowOverlayOnboardingTip(Type tipViewModelType,
                                         SidebarWindows aimedTab,
                                         OverlayOnboardingPosition position,
                                         Dock[] pointDirections,
                                         Dock tipPositionRelativeToTarget,
                                         int currentStep,
                                         int totalSteps)
        {
            TipViewModelType = tipViewModelType;
            AimedTab = aimedTab;
            Position = position;
            PointDirections = pointDirections;
            TipPositionRelativeToTarget = tipPositionRelativeToTarget;
            CurrentStep = currentStep;
            TotalSteps = totalSteps;
        }

        public Type TipViewModelType { get; }
        public SidebarWindows AimedTab { get; }
        public OverlayOnboardingPosition Position { get; }
        /// <summary>
        /// The array is stored as given, not copied, so later writes to the caller's array show
        /// through.
        /// </summary>
        public Dock[] PointDirections { get; }
        public Dock TipPositionRelativeToTarget { get; }
        public int CurrentStep { get; }
        public int TotalSteps { get; }

        /// <summary>
        /// For the webcam step this receives AddTrustedAppsTipViewModel, TrustedAppList, an array
        /// holding Bottom, and Top, while the step numbers come from the step collection.
        /// </summary>
        public static ShowOverlayOnboardingTip Create<T>(SidebarWindows aimedTab,
                                                         OverlayOnboardingPosition position,
                                                         Dock[] pointDirections,
                                                         Dock tipPositionRelativeToTarget,
                                                         int currentStep,
                                                         int totalSteps)
            where T : OverlayOnboardingTip =>
            new(typeof(T), aimedTab, position, pointDirections, tipPositionRelativeToTarget, currentStep, totalSteps);
    }
}
