/*
 * Defines a user control with six host-supplied dependency properties: three strings, one icon
 * element and two flags. It has the same property set as the usability-fixes completed view, minus
 * the Illustration and PostDescriptionContent slots. The wrappers forward to GetValue and
 * SetValue, and the constructor loads the markup. Nothing here responds to property changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Features.DynamicOnboarding.Views.Common;

public partial class FeatureOnboardingCompletedView : UserControl
{
    /// <summary>
    /// These are registered without metadata, so they start null; the owner type ties them to this
    /// class alone, apart from the same-named properties on the usability-fixes view.
    /// </summary>
    public static readonly DependencyProperty FeatureNameProperty = DependencyProperty.Register(nameof(FeatureName), typeof(string), typeof(FeatureOnboardingCompletedView));
    public static readonly DependencyProperty FeatureTextProperty = DependencyProperty.Register(nameof(FeatureText), typeof(string), typeof(FeatureOnboardingCompletedView));
    public static readonly DependencyProperty DescriptionTextProperty = DependencyProperty.Register(nameof(DescriptionText), typeof(string), typeof(FeatureOnboardingCompletedView));

    public static readonly DependencyProperty FeatureIconProperty = DependencyProperty.Register(nameof(FeatureIcon), typeof(UIElement), typeof(FeatureOnboardingCompletedView));

    /// <summary>
    /// IsCompleted defaults to true and IsSingleProductOnboarding to false; the bool casts in the
    /// getters depend on these defaults never being null.
    /// </summary>
    public static readonly DependencyProperty IsCompletedProperty = DependencyProperty.Register(nameof(IsCompleted), typeof(bool), typeof(FeatureOnboardingCompletedView), new PropertyMetadata(true));
    public static readonly DependencyProperty IsSingleProductOnboardingProperty = DependencyProperty.Register(nameof(IsSingleProductOnboarding), typeof(bool), typeof(FeatureOnboardingCompletedView), new PropertyMetadata(false));

    public FeatureOnboardingCompletedView()
    {
        InitializeComponent();
    }

    public string FeatureName
    {
        get => (string)GetValue(FeatureNameProperty);
        set => SetValue(FeatureNameProperty, value);
    }

    public string FeatureText
    {
        get => (string)GetValue(FeatureTextProperty);
        set => SetValue(FeatureTextProperty, value);
    }

    public string DescriptionText
    {
        get => (string)GetValue(DescriptionTextProperty);
        set => SetValue(DescriptionTextProperty, value);
    }

    public UIElement FeatureIcon
    {
        get => (UIElement)GetValue(FeatureIconProperty);
        set => SetValue(FeatureIconProperty, value);
    }

    public bool IsCompleted
    {
        get => (bool)GetValue(IsCompletedProperty);
        // XAML and bindings set this through SetValue directly, so this setter is not the only
        // write path.
        set => SetValue(IsCompletedProperty, value);
    }

    public bool IsSingleProductOnboarding
    {
        get => (bool)GetValue(IsSingleProductOnboardingProperty);
        set => SetValue(IsSingleProductOnboardingProperty, value);
    }
}
