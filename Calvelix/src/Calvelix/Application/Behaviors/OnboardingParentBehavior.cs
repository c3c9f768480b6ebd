/*
 * Attached Parent property that stores an OverlayOnboardingParent value on any DependencyObject.
 * It has no change callback, so setting it changes nothing until a caller reads it back through
 * GetParent.
 */
using System.Windows;
using Calvelix.OverlayOnboarding.Enums;

namespace Calvelix.Application.Behaviors
{
    public static class OnboardingParentBehavior
    {
        public static readonly DependencyProperty ParentProperty = DependencyProperty.RegisterAttached(
            "Parent",
            typeof(OverlayOnboardingParent),
            typeof(OnboardingParentBehavior));

        public static OverlayOnboardingParent GetParent(DependencyObject dependencyObject)
        {
            return (OverlayOnboardingParent)dependencyObject.GetValue(ParentProperty);
        }

        public static void SetParent(DependencyObject dependencyObject, OverlayOnboardingParent value)
        {
            dependencyObject.SetValue(ParentProperty, value);
        }
    }
}
