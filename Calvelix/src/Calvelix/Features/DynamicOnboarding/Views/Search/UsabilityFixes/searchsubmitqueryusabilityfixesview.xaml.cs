/*
 * Code-behind for the usability-fixes search-query onboarding step; the constructor only loads its
 * XAML markup.
 */
using Calvelix.Features.DynamicOnboarding.Views.Common;

namespace Calvelix.Features.DynamicOnboarding.Views.Search.UsabilityFixes;

public partial class SearchSubmitQueryUsabilityFixesView : DynamicOnboardingFeatureBase
{
    public SearchSubmitQueryUsabilityFixesView()
    {
        InitializeComponent();
    }
}
