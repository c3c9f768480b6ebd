using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for AlertActiveIcon.xaml
/// </summary>
public partial class AlertActiveIcon : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from AlertActiveIcon.xaml, and it has no other state.
    /// </summary>
    public AlertActiveIcon()
    {
        InitializeComponent();
    }
}
