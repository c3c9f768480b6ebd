using System.Windows.Controls;

namespace Calvelix.Controls.Misc.InfoIcons;

/// <summary>
/// Interaction logic for InfoFilled.xaml
/// </summary>
public partial class InfoFilled : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from InfoFilled.xaml, and it has no other state.
    /// </summary>
    public InfoFilled()
    {
        InitializeComponent();
    }
}
