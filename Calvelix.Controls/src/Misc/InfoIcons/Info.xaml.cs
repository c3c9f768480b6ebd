using System.Windows.Controls;

namespace Calvelix.Controls.Misc.InfoIcons;

/// <summary>
/// Interaction logic for Info.xaml
/// </summary>
public partial class Info : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from Info.xaml, and it has no other state.
    /// </summary>
    public Info()
    {
        InitializeComponent();
    }
}
