/*
 * Code-behind on DynamicOnboardingFeatureBase; the constructor adds nothing beyond
 * InitializeComponent, which loads the paired XAML markup.
 */
using Calvelix.Features.DynamicOnboarding.Views.Common;

namespace Calvelix.Features.DynamicOnboarding.Views.Vpn;

public partial class VpnCompleteView : DynamicOnboardingFeatureBase
{
    public VpnCompleteView()
    {
        InitializeComponent();
    }
}
