/*
 * Message asking the onboarding of the given type to run its next incomplete step.
 */
using Calvelix.OverlayOnboarding.Enums;

namespace Calvelix.OverlayOnboarding.Messages;

public class TriggerNextOverlayOnboardingStep
{
    public TriggerNextOverlayOnboardingStep(OverlayOnboardingType type)
    {
        Type = type;
    }

    public OverlayOnboardingType Type { get; }
}
