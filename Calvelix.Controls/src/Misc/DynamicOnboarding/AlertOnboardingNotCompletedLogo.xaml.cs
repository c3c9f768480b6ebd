/*
 * Holds no behaviour beyond loading its XAML markup in the constructor, which defines everything
 * the control shows.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for AlertOnboardingNotCompletedLogo.xaml
/// </summary>
public partial class AlertOnboardingNotCompletedLogo : UserControl
{
    public AlertOnboardingNotCompletedLogo()
    {
        InitializeComponent();
    }
}
