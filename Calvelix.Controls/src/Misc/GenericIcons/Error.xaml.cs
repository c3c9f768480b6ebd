using System.Windows.Controls;

namespace Calvelix.Controls.Misc.GenericIcons;

/// <summary>
/// Interaction logic for Error.xaml
/// </summary>
public partial class Error : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from Error.xaml, and it has no other state.
    /// </summary>
    public Error()
    {
        InitializeComponent();
    }
}
