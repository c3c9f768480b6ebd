using System.Windows.Controls;

namespace Calvelix.Controls.Misc.GenericIcons;

/// <summary>
/// Interaction logic for Letter.xaml
/// </summary>
public partial class Letter : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from Letter.xaml, and it has no other state.
    /// </summary>
    public Letter()
    {
        InitializeComponent();
    }
}
