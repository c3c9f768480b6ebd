/*
 * Message asking for onboarding of a type to start; IsTriggeredManually defaults to false and is
 * filled from the service's one-shot flag.
 */
using Calvelix.OverlayOnboarding.Enums;

namespace Calvelix.OverlayOnboarding.Messages
{
    public class TriggerOverlayOnboarding
    {
        public TriggerOverlayOnboarding(OverlayOnboardingType type, bool isTriggeredManually = false)
        {
            Type = type;
            IsTriggeredManually = isTriggeredManually;
        }

        public OverlayOnboardingType Type { get; }
        public bool IsTriggeredManually { get; }
    }
}
