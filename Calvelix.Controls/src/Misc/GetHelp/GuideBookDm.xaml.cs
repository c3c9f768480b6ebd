using System.Windows.Controls;

namespace Calvelix.Controls.Misc.GetHelp;

/// <summary>
/// Interaction logic for GuideBookDm.xaml
/// </summary>
public partial class GuideBookDm : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from GuideBookDm.xaml, and it has no other state.
    /// </summary>
    public GuideBookDm()
    {
        InitializeComponent();
    }
}
