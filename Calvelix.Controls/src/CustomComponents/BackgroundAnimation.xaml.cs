/*
 * Code-behind for an animated background control. It loads its XAML markup and registers three
 * dependency properties for that markup to bind against: a SafetyState, a corner-cut flag and an
 * inversion flag. Because they are dependency properties, they can be set from styles and bindings
 * and take part in change notification, and none of them holds logic in this class.
 */
using System.Windows;

namespace Calvelix.Controls.CustomComponents;

/// <summary>
///     Interaction logic for BackgroundAnimation.xaml
/// </summary>
public partial class BackgroundAnimation
{
    /// <summary>
    /// No default metadata is given, so State reads as the default SafetyState value until a caller
    /// sets it.
    /// </summary>
    public static readonly DependencyProperty StateProperty =
        DependencyProperty.Register(nameof(State), typeof(SafetyState), typeof(BackgroundAnimation));

    /// <summary>
    /// Defaults to true, unlike IsInverted, so the markup sees true until a caller sets it to
    /// false.
    /// </summary>
    public static readonly DependencyProperty IsCornerCutProperty =
        DependencyProperty.Register(nameof(IsCornerCut), typeof(bool), typeof(BackgroundAnimation),
                                    new PropertyMetadata(true));

    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.Register(nameof(IsInverted), typeof(bool), typeof(BackgroundAnimation),
                                    new PropertyMetadata(false));


    public BackgroundAnimation()
    {
        InitializeComponent();
    }

    public SafetyState State
    {
        get => (SafetyState)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    public bool IsCornerCut
    {
        get => (bool)GetValue(IsCornerCutProperty);
        set => SetValue(IsCornerCutProperty, value);
    }

    public bool IsInverted
    {
        get => (bool)GetValue(IsInvertedProperty);
        set => SetValue(IsInvertedProperty, value);
    }
}
