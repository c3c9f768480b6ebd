/*
 * User control exposing one ActionButton dependency property, null by default, and styled through
 * a key of its own type.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.Buttons.ActionButtons;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemRegular;

public class ListItemRegularWithAction : UserControl
{
    public static readonly DependencyProperty ActionButtonProperty;

    static ListItemRegularWithAction()
    {
        // Registered in the static constructor, so the field is set before any instance can read
        // or write the property.
        ActionButtonProperty = DependencyProperty.Register(nameof(ActionButton), typeof(ActionButton), typeof(ListItemRegularWithAction), new PropertyMetadata(null));
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemRegularWithAction), new FrameworkPropertyMetadata(typeof(ListItemRegularWithAction)));
    }

    public ActionButton ActionButton
    {
        get => (ActionButton) GetValue(ActionButtonProperty);
        set => SetValue(ActionButtonProperty, value);
    }
}
