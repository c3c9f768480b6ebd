/*
 * Its constructor only calls InitializeComponent, which loads the layout from XAML.
 */
#nullable disable
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Onboarding;

public partial class OnboardingDataProtect : UserControl
{
    public OnboardingDataProtect()
    {
        InitializeComponent();
    }
}
