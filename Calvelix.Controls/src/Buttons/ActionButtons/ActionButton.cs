using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.Buttons.ActionButtons;

/// <summary>
/// Abstract base for the action buttons. It holds the icon, colour and hover settings that the
/// button templates read.
/// </summary>
public abstract class ActionButton : Button
{
    static ActionButton()
    {
        // Makes the theme style keyed to ActionButton the default look instead of the plain Button
        // style.
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(ActionButton),
            new FrameworkPropertyMetadata(typeof(ActionButton)));
    }

    public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
        nameof(Icon),
        typeof(Control),
        typeof(ActionButton));

    public Control Icon
    {
        get => (Control)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    /// <summary>
    /// No default is registered, so this starts as null.
    /// </summary>
    public static readonly DependencyProperty IconDirectionProperty = DependencyProperty.Register(
        nameof(IconDirection),
        typeof(Dock?),
        typeof(ActionButton));

    public Dock? IconDirection
    {
        get => (Dock?)GetValue(IconDirectionProperty);
        set => SetValue(IconDirectionProperty, value);
    }

    public static readonly DependencyProperty IconColorProperty =
        DependencyProperty.Register(
            nameof(IconColor),
            typeof(SolidColorBrush),
            typeof(ActionButton));

    public SolidColorBrush IconColor
    {
        get => (SolidColorBrush)GetValue(IconColorProperty);
        set => SetValue(IconColorProperty, value);
    }

    public static readonly DependencyProperty HoverBackgroundProperty =
        DependencyProperty.Register(
            nameof(HoverBackground),
            typeof(SolidColorBrush),
            typeof(ActionButton));

    public SolidColorBrush HoverBackground
    {
        get => (SolidColorBrush)GetValue(HoverBackgroundProperty);
        set => SetValue(HoverBackgroundProperty, value);
    }

    /// <summary>
    /// Defaults to false because no metadata is given.
    /// </summary>
    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.Register(
            nameof(IsInverted),
            typeof(bool),
            typeof(ActionButton));

    public bool IsInverted
    {
        get => (bool)GetValue(IsInvertedProperty);
        set => SetValue(IsInvertedProperty, value);
    }

    public static readonly DependencyProperty HoverBorderBrushProperty =
        DependencyProperty.Register(
            nameof(HoverBorderBrush),
            typeof(SolidColorBrush),
            typeof(ActionButton));

    public SolidColorBrush HoverBorderBrush
    {
        get => (SolidColorBrush)GetValue(HoverBorderBrushProperty);
        set => SetValue(HoverBorderBrushProperty, value);
    }
}
