/*
 * Message announcing that the onboarding of the given type is finished; orchestrators of that type
 * react to it.
 */
using Calvelix.OverlayOnboarding.Enums;

namespace Calvelix.OverlayOnboarding.Messages
{
    public class CompleteOverlayOnboarding
    {
        public CompleteOverlayOnboarding(OverlayOnboardingType type)
        {
            Type = type;
        }

        public OverlayOnboardingType Type { get; }
    }
}
