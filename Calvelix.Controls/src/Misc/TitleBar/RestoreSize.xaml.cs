namespace Calvelix.Controls.Misc.TitleBar;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for RestoreSize.xaml
/// </summary>
public partial class RestoreSize : UserControl
{
    /// <summary>
    /// Loads the restore glyph from XAML; without this call nothing draws.
    /// </summary>
    public RestoreSize() => this.InitializeComponent();
}
