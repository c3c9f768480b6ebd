namespace Calvelix.Controls.Misc.TitleBar;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for Close.xaml
/// </summary>
public partial class Close : UserControl
{
    /// <summary>
    /// Loads the close glyph from XAML; without this call nothing draws.
    /// </summary>
    public Close() => this.InitializeComponent();
}
