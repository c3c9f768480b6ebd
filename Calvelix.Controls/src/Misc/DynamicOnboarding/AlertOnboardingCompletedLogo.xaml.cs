using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for AlertOnboardingCompletedLogo.xaml
/// </summary>
public partial class AlertOnboardingCompletedLogo : UserControl
{
    /// <summary>
    /// Builds the logo's visual tree from AlertOnboardingCompletedLogo.xaml, and it has no other
    /// state.
    /// </summary>
    public AlertOnboardingCompletedLogo()
    {
        InitializeComponent();
    }
}
