namespace Calvelix.Controls.CustomComponents.StatusIcon;

/// <summary>
/// Interaction logic for BugIcon.xaml
/// </summary>
public partial class BugIcon
{
    /// <summary>
    /// Builds the visual tree declared in the matching XAML file.
    /// </summary>
    public BugIcon()
    {
        InitializeComponent();
    }
}
