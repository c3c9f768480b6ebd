using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Navigation.SideNavigation;

/// <summary>
/// Sidebar button: an icon followed by its label (the button's content). ExpandableSidebar finds
/// these buttons and shows their labels only while the sidebar is expanded.
/// </summary>
public class NavigationIconButton : Button
{
    public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
        nameof(Icon), typeof(UIElement), typeof(NavigationIconButton));

    static NavigationIconButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationIconButton),
            new FrameworkPropertyMetadata(typeof(NavigationIconButton)));
    }

    public UIElement Icon
    {
        get => (UIElement)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }
}
