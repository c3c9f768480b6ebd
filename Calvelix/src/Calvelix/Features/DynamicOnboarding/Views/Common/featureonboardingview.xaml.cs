/*
 * Defines a user control that takes from its host labels for primary, secondary and exit commands,
 * an icon for the primary command, a busy flag and a step-specific content element. All six are
 * dependency properties behind thin wrappers, so bindings and code share one store. The
 * constructor loads the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Features.DynamicOnboarding.Views.Common;

public partial class FeatureOnboardingView : UserControl
{
    /// <summary>
    /// The three label strings have no default metadata and stay null until a host sets them.
    /// </summary>
    public static readonly DependencyProperty PrimaryCommandContentProperty = DependencyProperty.Register(nameof(PrimaryCommandContent), typeof(string), typeof(FeatureOnboardingView));
    public static readonly DependencyProperty SecondaryCommandContentProperty = DependencyProperty.Register(nameof(SecondaryCommandContent), typeof(string), typeof(FeatureOnboardingView));
    public static readonly DependencyProperty ExitCommandContentProperty = DependencyProperty.Register(nameof(ExitCommandContent), typeof(string), typeof(FeatureOnboardingView));
    /// <summary>
    /// IsBusy starts false; its getter's bool cast relies on that non-null default.
    /// </summary>
    public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(nameof(IsBusy), typeof(bool), typeof(FeatureOnboardingView), new PropertyMetadata(false));
    public static readonly DependencyProperty PrimaryCommandIconProperty = DependencyProperty.Register(nameof(PrimaryCommandIcon), typeof(UIElement), typeof(FeatureOnboardingView));
    /// <summary>
    /// PrimaryCommandIcon and FeatureContent each hold one UIElement from the host and are null
    /// until assigned.
    /// </summary>
    public static readonly DependencyProperty FeatureContentProperty = DependencyProperty.Register(nameof(FeatureContent), typeof(UIElement), typeof(FeatureOnboardingView));

    public FeatureOnboardingView()
    {
        InitializeComponent();
    }

    public string PrimaryCommandContent
    {
        get => (string)GetValue(PrimaryCommandContentProperty);
        set => SetValue(PrimaryCommandContentProperty, value);
    }

    public UIElement PrimaryCommandIcon
    {
        get => (UIElement)GetValue(PrimaryCommandIconProperty);
        set => SetValue(PrimaryCommandIconProperty, value);
    }

    public string SecondaryCommandContent
    {
        get => (string)GetValue(SecondaryCommandContentProperty);
        set => SetValue(SecondaryCommandContentProperty, value);
    }

    public string ExitCommandContent
    {
        get => (string)GetValue(ExitCommandContentProperty);
        set => SetValue(ExitCommandContentProperty, value);
    }

    public bool IsBusy
    {
        get => (bool)GetValue(IsBusyProperty);
        set => SetValue(IsBusyProperty, value);
    }

    public UIElement FeatureContent
    {
        get => (UIElement)GetValue(FeatureContentProperty);
        set => SetValue(FeatureContentProperty, value);
    }
}
