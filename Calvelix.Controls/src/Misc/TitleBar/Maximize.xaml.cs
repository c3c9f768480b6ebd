namespace Calvelix.Controls.Misc.TitleBar;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for Maximize.xaml
/// </summary>
public partial class Maximize : UserControl
{
    /// <summary>
    /// Loads the maximize glyph from XAML; without this call nothing draws.
    /// </summary>
    public Maximize() => this.InitializeComponent();
}
