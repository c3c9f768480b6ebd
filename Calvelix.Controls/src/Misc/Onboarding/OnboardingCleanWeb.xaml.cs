/*
 * Code-behind adding no logic; InitializeComponent builds the control from XAML.
 */
#nullable disable
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Onboarding;

public partial class OnboardingCleanWeb : UserControl
{
    public OnboardingCleanWeb()
    {
        InitializeComponent();
    }
}
