using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for VpnOnboardingCompletedLogo.xaml
/// </summary>
public partial class VpnOnboardingCompletedLogo : UserControl
{
    /// <summary>
    /// Builds the logo's visual tree from VpnOnboardingCompletedLogo.xaml, and it has no other
    /// state.
    /// </summary>
    public VpnOnboardingCompletedLogo()
    {
        InitializeComponent();
    }
}
