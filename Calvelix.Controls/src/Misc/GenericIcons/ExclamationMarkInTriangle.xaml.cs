using System.Windows.Controls;

namespace Calvelix.Controls.Misc.GenericIcons;

/// <summary>
/// Interaction logic for ExclamationMarkInTriangle.xaml
/// </summary>
public partial class ExclamationMarkInTriangle : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from ExclamationMarkInTriangle.xaml, and it has no other
    /// state.
    /// </summary>
    public ExclamationMarkInTriangle()
    {
        InitializeComponent();
    }
}
