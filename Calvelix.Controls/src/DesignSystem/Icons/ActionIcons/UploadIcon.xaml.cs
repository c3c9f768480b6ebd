namespace Calvelix.Controls.DesignSystem.Icons.ActionIcons;

/// <summary>
/// Interaction logic for UploadIcon.xaml
/// </summary>
public partial class UploadIcon
{
    /// <summary>
    /// Builds the visual tree declared in the matching XAML file.
    /// </summary>
    public UploadIcon()
    {
        InitializeComponent();
    }
}
