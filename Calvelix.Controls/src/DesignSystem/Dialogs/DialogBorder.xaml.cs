namespace Calvelix.Controls.DesignSystem.Dialogs;

/// <summary>
/// Interaction logic for DialogBorder.xaml
/// </summary>
public partial class DialogBorder
{
    /// <summary>
    /// Unlike the other code-behind classes, this constructor never calls InitializeComponent.
    /// </summary>
    public DialogBorder()
    {
    }
}
