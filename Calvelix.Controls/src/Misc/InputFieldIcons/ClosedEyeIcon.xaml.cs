namespace Calvelix.Controls.Misc.InputFieldIcons;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for ClosedEyeIcon.xaml
/// </summary>
public partial class ClosedEyeIcon : UserControl
{
    /// <summary>
    /// Loads the closed-eye glyph from XAML; without this call nothing draws.
    /// </summary>
    public ClosedEyeIcon() => this.InitializeComponent();
}
