/*
 * Only loads its XAML through InitializeComponent; any look or layout change belongs in the
 * markup, not here.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for AntivirusOnboardingNotCompletedLogo.xaml
/// </summary>
public partial class AntivirusOnboardingNotCompletedLogo : UserControl
{
    public AntivirusOnboardingNotCompletedLogo()
    {
        InitializeComponent();
    }
}
