namespace Calvelix.Controls.Buttons.ActionButtons;

public partial class ActionPrimaryButton
{
    public ActionPrimaryButton()
    {
        // Loads this button's XAML, so it must run before anything else.
        InitializeComponent();
    }
}
