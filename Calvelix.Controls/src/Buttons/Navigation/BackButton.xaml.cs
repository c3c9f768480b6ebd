/*
 * A back button: after normal Click handling it invokes BackAction if one is set, otherwise
 * clicking only raises Click.
 */
namespace Calvelix.Controls.Buttons.Navigation;

public partial class BackButton : System.Windows.Controls.Button
{
    public static readonly System.Windows.DependencyProperty BackActionProperty = System.Windows.DependencyProperty
        .Register(nameof(BackAction), typeof(System.Action), typeof(BackButton));

    public BackButton() => InitializeComponent();

    public System.Action? BackAction
    {
        get => (System.Action)GetValue(BackActionProperty);
        set => SetValue(BackActionProperty, value);
    }

    protected override void OnClick()
    {
        base.OnClick();
        BackAction?.Invoke();
    }
}
