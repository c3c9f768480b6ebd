/*
 * Control exposing four bindable slots for a split onboarding layout, two strings and two
 * UIElements, whose visuals come from a default style keyed to this type. The CLR properties only
 * wrap GetValue and SetValue. None of the dependency properties has a default value, coercion or
 * change callback, so an unset slot reads as null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Features.DynamicOnboarding.Views.Common;

public class DynamicOnboardingSplitScreenBase : UserControl
{
    /// <summary>
    /// Registered without metadata, so the value defaults to null and a change triggers no
    /// callback.
    /// </summary>
    public static readonly DependencyProperty OnboardingContentProperty =
        DependencyProperty.Register(nameof(OnboardingContent),
            typeof(UIElement),
            typeof(DynamicOnboardingSplitScreenBase));
    
    public static readonly DependencyProperty IconProperty =
        DependencyProperty.Register(nameof(Icon),
            typeof(UIElement),
            typeof(DynamicOnboardingSplitScreenBase));

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title),
            typeof(string),
            typeof(DynamicOnboardingSplitScreenBase));
    
    public static readonly DependencyProperty HeadingProperty =
        DependencyProperty.Register(nameof(Heading),
            typeof(string),
            typeof(DynamicOnboardingSplitScreenBase));
    
    /// <summary>
    /// Without this override the control keeps UserControl's style key, and a default style
    /// targeting this type would not be applied.
    /// </summary>
    static DynamicOnboardingSplitScreenBase()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(DynamicOnboardingSplitScreenBase),
            new FrameworkPropertyMetadata(typeof(DynamicOnboardingSplitScreenBase)));
    }

    /// <summary>
    /// Keep these wrappers to plain GetValue and SetValue, because XAML bindings and styles set the
    /// dependency property directly and would skip any added logic.
    /// </summary>
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Heading
    {
        get => (string)GetValue(HeadingProperty);
        set => SetValue(HeadingProperty, value);
    }

    public UIElement OnboardingContent
    {
        get => (UIElement)GetValue(OnboardingContentProperty);
        set => SetValue(OnboardingContentProperty, value);
    }
    public UIElement Icon
    {
        get => (UIElement)GetValue(IconProperty);
        set => SetValue(IconProperty,value);
    }
}
