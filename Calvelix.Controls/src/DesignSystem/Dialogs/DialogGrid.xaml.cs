namespace Calvelix.Controls.DesignSystem.Dialogs;

/// <summary>
/// Interaction logic for DialogGrid.xaml
/// </summary>
public partial class DialogGrid
{
    /// <summary>
    /// Builds the visual tree declared in the matching XAML file.
    /// </summary>
    public DialogGrid()
    {
        InitializeComponent();
    }
}
