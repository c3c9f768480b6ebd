using System.Windows.Controls;

namespace Calvelix.Controls.Misc.GenericIcons;

/// <summary>
/// Interaction logic for Heart.xaml
/// </summary>
public partial class Heart : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from Heart.xaml, and it has no other state.
    /// </summary>
    public Heart()
    {
        InitializeComponent();
    }
}
