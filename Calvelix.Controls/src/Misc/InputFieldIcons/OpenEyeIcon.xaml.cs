namespace Calvelix.Controls.Misc.InputFieldIcons;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for OpenEyeIcon.xaml
/// </summary>
public partial class OpenEyeIcon : UserControl
{
    /// <summary>
    /// Loads the open-eye glyph from XAML; without this call nothing draws.
    /// </summary>
    public OpenEyeIcon() => this.InitializeComponent();
}
