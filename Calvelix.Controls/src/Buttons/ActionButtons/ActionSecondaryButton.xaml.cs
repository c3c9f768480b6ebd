namespace Calvelix.Controls.Buttons.ActionButtons;

public partial class ActionSecondaryButton
{
    public ActionSecondaryButton()
    {
        // Loads this button's XAML, so it must run before anything else.
        InitializeComponent();
    }
}
