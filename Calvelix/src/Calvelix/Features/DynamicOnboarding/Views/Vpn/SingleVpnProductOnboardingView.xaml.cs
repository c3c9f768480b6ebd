/*
 * Code-behind on SplitScreenBase whose constructor only calls InitializeComponent to load the
 * paired XAML.
 */
using Calvelix.Controls.Layout;

namespace Calvelix.Features.DynamicOnboarding.Views.Vpn;

public partial class SingleVpnProductOnboardingView : SplitScreenBase
{
    public SingleVpnProductOnboardingView()
    {
        InitializeComponent();
    }
}
