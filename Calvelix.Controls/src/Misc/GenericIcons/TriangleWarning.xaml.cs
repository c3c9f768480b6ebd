using System.Windows.Controls;

namespace Calvelix.Controls.Misc.GenericIcons;

/// <summary>
/// Interaction logic for TriangleWarning.xaml
/// </summary>
public partial class TriangleWarning : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from TriangleWarning.xaml, and it has no other state.
    /// </summary>
    public TriangleWarning()
    {
        InitializeComponent();
    }
}
