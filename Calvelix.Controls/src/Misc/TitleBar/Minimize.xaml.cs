namespace Calvelix.Controls.Misc.TitleBar;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for Minimize.xaml
/// </summary>
public partial class Minimize : UserControl
{
    /// <summary>
    /// Loads the minimize glyph from XAML; without this call nothing draws.
    /// </summary>
    public Minimize() => this.InitializeComponent();
}
