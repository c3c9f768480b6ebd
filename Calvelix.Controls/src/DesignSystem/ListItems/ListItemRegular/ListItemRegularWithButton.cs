/*
 * User control with an Icon and a Command dependency property, both null until set, and a default
 * style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Calvelix.Controls.DesignSystem.Icons;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemRegular;

public class ListItemRegularWithButton : UserControl
{
    public static readonly DependencyProperty IconProperty;
    public static readonly DependencyProperty CommandProperty;

    static ListItemRegularWithButton()
    {
        // Typed as IconBase, so any derived icon type can be assigned, and a value of another type
        // fails the property's type check.
        IconProperty = DependencyProperty.Register(nameof(Icon), typeof(IconBase), typeof(ListItemRegularWithButton), new PropertyMetadata(null));
        // UserControl has no Command of its own, so this registers a new property owned by this
        // type instead of adding an owner to an existing one.
        CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(ListItemRegularWithButton), new PropertyMetadata(null));
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemRegularWithButton), new FrameworkPropertyMetadata(typeof(ListItemRegularWithButton)));
    }

    public IconBase Icon
    {
        get => (IconBase) GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand) GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }
}
