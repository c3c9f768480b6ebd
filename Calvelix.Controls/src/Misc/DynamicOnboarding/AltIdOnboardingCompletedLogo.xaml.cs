using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for AltIdOnboardingCompletedLogo.xaml
/// </summary>
public partial class AltIdOnboardingCompletedLogo : UserControl
{
    /// <summary>
    /// Builds the logo's visual tree from AltIdOnboardingCompletedLogo.xaml, and it has no other
    /// state.
    /// </summary>
    public AltIdOnboardingCompletedLogo()
    {
        InitializeComponent();
    }
}
