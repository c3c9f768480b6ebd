using System;
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Xaml.Behaviors;

namespace Calvelix.Controls.Behaviors;

/// <summary>
/// Fades the element from transparent to opaque each time it becomes visible.
/// </summary>
public class FadeInAnimationBehavior : Behavior<FrameworkElement>
{
    public static readonly DependencyProperty FadeInDurationProperty =
        DependencyProperty.Register(
            nameof(FadeInDuration),
            typeof(TimeSpan),
            typeof(FadeInAnimationBehavior),
            new PropertyMetadata(TimeSpan.Zero));

    public static readonly DependencyProperty FadeInDelayProperty =
        DependencyProperty.Register(
            nameof(FadeInDelay),
            typeof(TimeSpan),
            typeof(FadeInAnimationBehavior),
            new PropertyMetadata(TimeSpan.Zero));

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

    protected override void OnAttached()
    {
        base.OnAttached();
        // Starting transparent keeps the element from showing at full opacity before the first
        // fade.
        AssociatedObject.Opacity = 0;

        AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
    }

    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // IsVisibleChanged also fires when the element is hidden. Only start the fade while the
        // element's own Visibility is Visible.
        if (AssociatedObject.Visibility == Visibility.Visible)
        {
            BeginFadeInAnimation();
        }
    }

    private void BeginFadeInAnimation()
    {
        // From = 0 restarts the fade from transparent on every show. The default zero duration
        // makes it instant.
        var fadeInAnimation = new DoubleAnimation
                              {
                                  To = 1,
                                  From = 0,
                                  Duration = new Duration(FadeInDuration),
                                  BeginTime = FadeInDelay
                              };

        AssociatedObject.BeginAnimation(UIElement.OpacityProperty, fadeInAnimation);
    }
}
