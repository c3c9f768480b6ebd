namespace Calvelix.Controls.Misc;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for DedicatedIp.xaml
/// </summary>
public partial class DedicatedIp : UserControl
{
    /// <summary>
    /// Loads the paired XAML; without this call the control renders empty.
    /// </summary>
    public DedicatedIp() => this.InitializeComponent();
}
