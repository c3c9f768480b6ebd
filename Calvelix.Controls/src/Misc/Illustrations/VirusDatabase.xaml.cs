namespace Calvelix.Controls.Misc.Illustrations;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for VirusDatabase.xaml
/// </summary>
public partial class VirusDatabase : UserControl
{
    /// <summary>
    /// Builds the database illustration from XAML; there is no code-side state.
    /// </summary>
    public VirusDatabase() => this.InitializeComponent();
}
