namespace Calvelix.Controls.Buttons.ActionButtons;

public partial class ActionSecondaryDestructiveButton
{
    public ActionSecondaryDestructiveButton()
    {
        // Loads this button's XAML, so it must run before anything else.
        InitializeComponent();
    }
}
