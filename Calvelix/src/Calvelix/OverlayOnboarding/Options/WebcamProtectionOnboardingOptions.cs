/*
 * Holds the delay the webcam onboarding waits, after protection turns on, before it shows its tip.
 */
using System;

namespace Calvelix.OverlayOnboarding.Options
{
    public class WebcamProtectionOnboardingOptions
    {
        public WebcamProtectionOnboardingOptions(TimeSpan initialDelay)
        {
            InitialDelay = initialDelay;
        }

        public TimeSpan InitialDelay { get; }
    }
}
