/*
 * Base dialog window styled through its own default style key. The static constructor redirects
 * implicit style lookup from DialogWindow to BaseDialog, so the template defined for BaseDialog is
 * applied. Content, header text and a close action are exposed as dependency properties for that
 * template to bind. This class never invokes CloseAction itself.
 */
using System.Windows;
using Calvelix.Controls.Dialogs;

namespace Calvelix.Controls.DesignSystem.Dialogs;

public class BaseDialog : DialogWindow
{
    public static readonly DependencyProperty DialogContentProperty =
        DependencyProperty.Register(nameof(DialogContent), typeof(UIElement), typeof(BaseDialog), new PropertyMetadata(null));

    public static readonly DependencyProperty CloseActionProperty = DependencyProperty.Register(
        nameof(CloseAction),
        typeof(Action),
        typeof(BaseDialog),
        new PropertyMetadata(default(Action)));

    public static readonly DependencyProperty HeaderTextProperty =
        DependencyProperty.Register(nameof(HeaderText), typeof(string), typeof(BaseDialog));

    static BaseDialog()
    {
        // Without this override, instances would pick up the inherited DialogWindow style.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseDialog), new FrameworkPropertyMetadata(typeof(BaseDialog)));
    }

    public BaseDialog()
    {
        // CenterOwner centers the dialog over its Owner window, so callers should set Owner before
        // showing it.
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
    }

    public UIElement? DialogContent
    {
        get => (UIElement?)GetValue(DialogContentProperty);
        set => SetValue(DialogContentProperty, value);
    }

    public Action? CloseAction
    {
        get => (Action?)GetValue(CloseActionProperty);
        set => SetValue(CloseActionProperty, value);
    }

    public string? HeaderText
    {
        get => (string?)GetValue(HeaderTextProperty);
        set => SetValue(HeaderTextProperty, value);
    }
}
