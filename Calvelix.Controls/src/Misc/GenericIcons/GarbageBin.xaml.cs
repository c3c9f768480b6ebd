namespace Calvelix.Controls.Misc.GenericIcons;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for GarbageBin.xaml
/// </summary>
public partial class GarbageBin : UserControl
{
    /// <summary>
    /// Builds the bin icon from its XAML; there is no code-side state.
    /// </summary>
    public GarbageBin() => this.InitializeComponent();
}
