namespace Calvelix.Controls.Buttons.ActionButtons;

public partial class ActionSecondaryOnAttentionButton
{
    public ActionSecondaryOnAttentionButton()
    {
        // Loads this button's XAML, so it must run before anything else.
        InitializeComponent();
    }
}
