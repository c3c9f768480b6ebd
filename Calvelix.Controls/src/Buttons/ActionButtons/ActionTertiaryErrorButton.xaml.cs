namespace Calvelix.Controls.Buttons.ActionButtons;

public partial class ActionTertiaryErrorButton
{
    public ActionTertiaryErrorButton()
    {
        // Loads this button's XAML, so it must run before anything else.
        InitializeComponent();
    }
}
