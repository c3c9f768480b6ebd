/*
 * Code-behind for the onboarding survey view; its constructor loads its XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Features.DynamicOnboarding.Views.Survey;

public partial class OnboardingSurveyView
{
    public OnboardingSurveyView()
    {
        InitializeComponent();
    }
}
