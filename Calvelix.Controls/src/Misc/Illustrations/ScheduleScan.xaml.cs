namespace Calvelix.Controls.Misc.Illustrations;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for ScheduleScan.xaml
/// </summary>
public partial class ScheduleScan : UserControl
{
    /// <summary>
    /// Builds the schedule illustration from XAML; there is no code-side state.
    /// </summary>
    public ScheduleScan() => this.InitializeComponent();
}
