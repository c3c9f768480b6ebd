/*
 * A close button: after normal Click handling it invokes CloseAction if set, otherwise it only
 * raises Click.
 */
namespace Calvelix.Controls.Buttons.Navigation;

public partial class CloseButton : System.Windows.Controls.Button
{
    public static readonly System.Windows.DependencyProperty CloseActionProperty = System.Windows.DependencyProperty
        .Register(nameof(CloseAction), typeof(System.Action), typeof(CloseButton));

    public CloseButton() => InitializeComponent();

    public System.Action? CloseAction
    {
        get => (System.Action)GetValue(CloseActionProperty);
        set => SetValue(CloseActionProperty, value);
    }

    protected override void OnClick()
    {
        base.OnClick();
        CloseAction?.Invoke();
    }
}
