/*
 * Defines a reusable WPF user control whose content the host supplies through eight dependency
 * properties: three strings, three UIElement slots and two flags. Each CLR property is a thin
 * wrapper over GetValue and SetValue on its registered field. Values set in XAML, through bindings
 * or by styles therefore land in the same property store. The constructor loads the control's
 * markup, and no code here reacts when a property changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Features.DynamicOnboarding.Views.Common.UsabilityFixes;

public partial class FeatureOnboardingCompletedUsabilityFixesView : UserControl
{
    /// <summary>
    /// These are registered with no metadata, so each string starts as null until set; nameof keeps
    /// the registered name equal to the wrapper's name, which XAML attribute lookup and bindings
    /// depend on.
    /// </summary>
    public static readonly DependencyProperty FeatureNameProperty = DependencyProperty.Register(nameof(FeatureName), typeof(string), typeof(FeatureOnboardingCompletedUsabilityFixesView));
    public static readonly DependencyProperty FeatureTextProperty = DependencyProperty.Register(nameof(FeatureText), typeof(string), typeof(FeatureOnboardingCompletedUsabilityFixesView));
    public static readonly DependencyProperty DescriptionTextProperty = DependencyProperty.Register(nameof(DescriptionText), typeof(string), typeof(FeatureOnboardingCompletedUsabilityFixesView));

    /// <summary>
    /// The UIElement slots also have no metadata, so they stay null unless a host assigns an
    /// element.
    /// </summary>
    public static readonly DependencyProperty FeatureIconProperty = DependencyProperty.Register(nameof(FeatureIcon), typeof(UIElement), typeof(FeatureOnboardingCompletedUsabilityFixesView));
    public static readonly DependencyProperty IllustrationProperty = DependencyProperty.Register(nameof(Illustration), typeof(UIElement), typeof(FeatureOnboardingCompletedUsabilityFixesView));
    public static readonly DependencyProperty PostDescriptionContentProperty = DependencyProperty.Register(nameof(PostDescriptionContent), typeof(UIElement), typeof(FeatureOnboardingCompletedUsabilityFixesView));

    /// <summary>
    /// Unlike the other properties, these two get explicit defaults: IsCompleted is true and
    /// IsSingleProductOnboarding is false until a host sets them.
    /// </summary>
    public static readonly DependencyProperty IsCompletedProperty = DependencyProperty.Register(nameof(IsCompleted), typeof(bool), typeof(FeatureOnboardingCompletedUsabilityFixesView), new PropertyMetadata(true));
    public static readonly DependencyProperty IsSingleProductOnboardingProperty = DependencyProperty.Register(nameof(IsSingleProductOnboarding), typeof(bool), typeof(FeatureOnboardingCompletedUsabilityFixesView), new PropertyMetadata(false));

    public FeatureOnboardingCompletedUsabilityFixesView()
    {
        InitializeComponent();
    }

    public string FeatureName
    {
        get => (string)GetValue(FeatureNameProperty);
        // XAML and bindings call SetValue on the dependency property directly and skip this
        // wrapper, so any logic added to a setter here would not run for them.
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
        // The cast to bool relies on the registered bool type and the non-null default, so
        // GetValue always yields a boxed bool here.
        get => (bool)GetValue(IsCompletedProperty);
        set => SetValue(IsCompletedProperty, value);
    }

    public bool IsSingleProductOnboarding
    {
        get => (bool)GetValue(IsSingleProductOnboardingProperty);
        set => SetValue(IsSingleProductOnboardingProperty, value);
    }

    public UIElement Illustration
    {
        get => (UIElement)GetValue(IllustrationProperty);
        set => SetValue(IllustrationProperty, value);
    }

    public UIElement PostDescriptionContent
    {
        get => (UIElement)GetValue(PostDescriptionContentProperty);
        set => SetValue(PostDescriptionContentProperty, value);
    }
}
