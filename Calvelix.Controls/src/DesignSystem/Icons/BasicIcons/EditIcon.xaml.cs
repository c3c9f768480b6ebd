namespace Calvelix.Controls.DesignSystem.Icons.BasicIcons;

/// <summary>
/// Interaction logic for EditIcon.xaml
/// </summary>
public partial class EditIcon : IconBase
{
    public EditIcon() : base()
    {
        // Loads EditIcon.xaml content; skip this and nothing from the markup appears.
        InitializeComponent();
    }
}
