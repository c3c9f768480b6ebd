/*
 * Attached Position property that stores an OverlayOnboardingPosition value on any
 * DependencyObject, read and written through GetPosition and SetPosition. With no change callback,
 * a value set here only matters to code that reads it later.
 */
using System.Windows;
using Calvelix.OverlayOnboarding.Enums;

namespace Calvelix.Application.Behaviors
{
    public static class OnboardingTargetBehavior
    {
        public static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached(
            "Position",
            typeof(OverlayOnboardingPosition),
            typeof(OnboardingTargetBehavior));

        public static OverlayOnboardingPosition GetPosition(DependencyObject dependencyObject)
        {
            return (OverlayOnboardingPosition)dependencyObject.GetValue(PositionProperty);
        }

        public static void SetPosition(DependencyObject dependencyObject, OverlayOnboardingPosition value)
        {
            dependencyObject.SetValue(PositionProperty, value);
        }
    }
}
