namespace Calvelix.Controls.Misc.Illustrations;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for Scanning.xaml
/// </summary>
public partial class Scanning : UserControl
{
    /// <summary>
    /// Builds the scanning illustration from XAML; there is no code-side state.
    /// </summary>
    public Scanning() => this.InitializeComponent();
}
