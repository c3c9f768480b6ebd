using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for VpnActiveIcon.xaml
/// </summary>
public partial class VpnActiveIcon : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from VpnActiveIcon.xaml, and it has no other state.
    /// </summary>
    public VpnActiveIcon()
    {
        InitializeComponent();
    }
}
