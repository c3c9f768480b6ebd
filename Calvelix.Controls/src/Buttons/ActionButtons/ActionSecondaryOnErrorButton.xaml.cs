namespace Calvelix.Controls.Buttons.ActionButtons;

public partial class ActionSecondaryOnErrorButton
{
    public ActionSecondaryOnErrorButton()
    {
        // Loads this button's XAML, so it must run before anything else.
        InitializeComponent();
    }
}
