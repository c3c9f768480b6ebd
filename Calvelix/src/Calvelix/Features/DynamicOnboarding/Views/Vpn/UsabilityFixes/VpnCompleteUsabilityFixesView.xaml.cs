/*
 * Code-behind for the usability-fixes variant of the VPN completion view; its constructor only
 * loads its XAML markup.
 */
using Calvelix.Features.DynamicOnboarding.Views.Common;

namespace Calvelix.Features.DynamicOnboarding.Views.Vpn.UsabilityFixes;

public partial class VpnCompleteUsabilityFixesView
{
    public VpnCompleteUsabilityFixesView()
    {
        InitializeComponent();
    }
}
