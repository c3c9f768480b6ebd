using System.Windows.Controls;

namespace Calvelix.Controls.Misc.GenericIcons;

/// <summary>
/// Interaction logic for CrossedEye.xaml
/// </summary>
public partial class CrossedEye : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from CrossedEye.xaml, and it has no other state.
    /// </summary>
    public CrossedEye()
    {
        InitializeComponent();
    }
}
