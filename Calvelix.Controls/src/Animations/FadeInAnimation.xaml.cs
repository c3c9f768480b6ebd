/*
 * Declares four dependency properties for a fade-in control: the content to show, a flag named for
 * gating the animation, and a fade duration and delay. CLR wrappers read and write these through
 * GetValue and SetValue. The code here only stores the values and nothing in it reads them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Animations;

public partial class FadeInAnimation
{
    /// <summary>
    /// No metadata is given, so FeatureContent defaults to null.
    /// </summary>
    public static readonly DependencyProperty FeatureContentProperty =
        DependencyProperty.Register(nameof(FeatureContent), typeof(UIElement), typeof(FadeInAnimation));

    public static readonly DependencyProperty CanStartAnimationProperty =
        DependencyProperty.Register(nameof(CanStartAnimation), typeof(bool), typeof(FadeInAnimation),
            new PropertyMetadata(false));

    /// <summary>
    /// FadeInDuration and FadeInDelay both default to a zero-length TimeSpan when not set.
    /// </summary>
    public static readonly DependencyProperty FadeInDurationProperty =
        DependencyProperty.Register(nameof(FadeInDuration), typeof(TimeSpan), typeof(FadeInAnimation),
            new PropertyMetadata(TimeSpan.Zero));

    public static readonly DependencyProperty FadeInDelayProperty =
        DependencyProperty.Register(nameof(FadeInDelay), typeof(TimeSpan), typeof(FadeInAnimation),
            new PropertyMetadata(TimeSpan.Zero));

    public FadeInAnimation()
    {
        InitializeComponent();
    }

    /// <summary>
    /// These wrappers should stay plain GetValue/SetValue calls, because XAML and bindings set
    /// dependency properties directly and bypass any extra logic added to the accessors.
    /// </summary>
    public UIElement FeatureContent
    {
        get => (UIElement)GetValue(FeatureContentProperty);
        set => SetValue(FeatureContentProperty, value);
    }

    public bool CanStartAnimation
    {
        get => (bool)GetValue(CanStartAnimationProperty);
        set => SetValue(CanStartAnimationProperty, value);
    }

    public TimeSpan FadeInDuration
    {
        get => (TimeSpan)GetValue(FadeInDurationProperty);
        set => SetValue(FadeInDurationProperty, value);
    }

    public TimeSpan FadeInDelay
    {
        get => (TimeSpan)GetValue(FadeInDelayProperty);
        set => SetValue(FadeInDelayProperty, value);
    }
}
