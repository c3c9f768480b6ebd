using System.Windows.Controls;

namespace Calvelix.Controls.Misc.InfoIcons;

/// <summary>
/// Interaction logic for Warning.xaml
/// </summary>
public partial class Warning : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from Warning.xaml, and it has no other state.
    /// </summary>
    public Warning()
    {
        InitializeComponent();
    }
}
