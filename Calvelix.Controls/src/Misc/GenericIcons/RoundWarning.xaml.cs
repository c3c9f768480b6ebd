using System.Windows.Controls;

namespace Calvelix.Controls.Misc.GenericIcons;

/// <summary>
/// Interaction logic for RoundWarning.xaml
/// </summary>
public partial class RoundWarning : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from RoundWarning.xaml, and it has no other state.
    /// </summary>
    public RoundWarning()
    {
        InitializeComponent();
    }
}
