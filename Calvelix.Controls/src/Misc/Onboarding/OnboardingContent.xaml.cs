/*
 * WPF user control; all of its content comes from the XAML markup.
 */
#nullable disable
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Onboarding;

public partial class OnboardingContent : UserControl
{
    public OnboardingContent()
    {
        InitializeComponent();
    }
}
