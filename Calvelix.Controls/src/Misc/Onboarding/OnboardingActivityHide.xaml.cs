/*
 * WPF user control whose constructor only loads its XAML-defined layout.
 */
#nullable disable
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Onboarding;

public partial class OnboardingActivityHide : UserControl
{
    public OnboardingActivityHide()
    {
        InitializeComponent();
    }
}
