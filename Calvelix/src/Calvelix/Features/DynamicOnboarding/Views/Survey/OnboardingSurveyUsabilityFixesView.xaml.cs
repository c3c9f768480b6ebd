/*
 * Code-behind for the usability-fixes variant of the onboarding survey view; its constructor loads
 * its XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Features.DynamicOnboarding.Views.Survey;

public partial class OnboardingSurveyUsabilityFixesView
{
    public OnboardingSurveyUsabilityFixesView()
    {
        InitializeComponent();
    }
}
