namespace Calvelix.Controls.Buttons.ActionButtons;

public partial class ActionTertiaryButton
{
    public ActionTertiaryButton()
    {
        // Loads this button's XAML, so it must run before anything else.
        InitializeComponent();
    }
}
