using System.Windows.Controls;

namespace Calvelix.Controls.Misc.GetHelp;

/// <summary>
/// Interaction logic for GuideBookLm.xaml
/// </summary>
public partial class GuideBookLm : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from GuideBookLm.xaml, and it has no other state.
    /// </summary>
    public GuideBookLm()
    {
        InitializeComponent();
    }
}
