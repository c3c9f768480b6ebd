/*
 * The constructor only calls InitializeComponent, so the control's appearance comes entirely from
 * its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for AntivirusOnboardingCompletedLogo.xaml
/// </summary>
public partial class AntivirusOnboardingCompletedLogo : UserControl
{
    public AntivirusOnboardingCompletedLogo()
    {
        InitializeComponent();
    }
}
