using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for VpnOnboardingNotCompletedLogo.xaml
/// </summary>
public partial class VpnOnboardingNotCompletedLogo : UserControl
{
    /// <summary>
    /// Builds the logo's visual tree from VpnOnboardingNotCompletedLogo.xaml, and it has no other
    /// state.
    /// </summary>
    public VpnOnboardingNotCompletedLogo()
    {
        InitializeComponent();
    }
}
