namespace Calvelix.Controls.Misc.Illustrations;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for RealTimeProtection.xaml
/// </summary>
public partial class RealTimeProtection : UserControl
{
    /// <summary>
    /// Builds the illustration from its XAML; there is no code-side state.
    /// </summary>
    public RealTimeProtection() => this.InitializeComponent();
}
