/*
 * A code-behind with only a constructor; the markup loaded by InitializeComponent supplies this
 * control's visuals.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for AltIdOnboardingNotCompletedLogo.xaml
/// </summary>
public partial class AltIdOnboardingNotCompletedLogo : UserControl
{
    public AltIdOnboardingNotCompletedLogo()
    {
        InitializeComponent();
    }
}
