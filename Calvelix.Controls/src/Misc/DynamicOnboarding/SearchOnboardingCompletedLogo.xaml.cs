using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for SearchOnboardingCompletedLogo.xaml
/// </summary>
public partial class SearchOnboardingCompletedLogo : UserControl
{
    /// <summary>
    /// Builds the logo's visual tree from SearchOnboardingCompletedLogo.xaml, and it has no other
    /// state.
    /// </summary>
    public SearchOnboardingCompletedLogo()
    {
        InitializeComponent();
    }
}
