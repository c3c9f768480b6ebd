/*
 * Subclass of ScrollViewer that adds four styling properties and turns on automatic vertical
 * scrolling. The class itself never reads these properties, so they take effect only through a
 * style or template that binds to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc;

public class CalvelixScrollViewer : ScrollViewer
{
    /// <summary>
    /// Each instance defaults to left 2, top 8, right -6, bottom 8. The negative right value lets
    /// an element using this margin reach past the right edge of its slot.
    /// </summary>
    public static readonly DependencyProperty BarMarginProperty =
        DependencyProperty.Register(
            nameof(BarMargin),
            typeof(Thickness),
            typeof(CalvelixScrollViewer),
            new PropertyMetadata(new Thickness(2, 8, -6, 8))
        );

    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.Register(
            nameof(IsInverted),
            typeof(bool),
            typeof(CalvelixScrollViewer),
            new PropertyMetadata(false)
        );

    public static readonly DependencyProperty PreserveScrollBarSpaceProperty =
        DependencyProperty.Register(
            nameof(PreserveScrollBarSpace),
            typeof(bool),
            typeof(CalvelixScrollViewer),
            new PropertyMetadata(false)
        );

    public static readonly DependencyProperty ScrollBarOnTopProperty = DependencyProperty.Register(
        nameof(ScrollBarOnTop),
        typeof(bool),
        typeof(CalvelixScrollViewer),
        new PropertyMetadata(false)
    );

    public CalvelixScrollViewer()
    {
        // This is a local value, which outranks any style setter. A style therefore cannot change
        // it, and only setting the property directly on the instance can.
        VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
    }

    public Thickness BarMargin
    {
        get => (Thickness)GetValue(BarMarginProperty);
        set => SetValue(BarMarginProperty, value);
    }

    public bool IsInverted
    {
        get => (bool)GetValue(IsInvertedProperty);
        set => SetValue(IsInvertedProperty, value);
    }

    public bool PreserveScrollBarSpace
    {
        get => (bool)GetValue(PreserveScrollBarSpaceProperty);
        set => SetValue(PreserveScrollBarSpaceProperty, value);
    }

    public bool ScrollBarOnTop
    {
        get => (bool)GetValue(ScrollBarOnTopProperty);
        set => SetValue(ScrollBarOnTopProperty, value);
    }
}
