/*
 * A WPF control base that exposes a step list and a content element as dependency properties, so a
 * style's template can bind to them. Both properties default to null until assigned.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.DesignSystem.TopNavigation.Models;

namespace Calvelix.Features.DynamicOnboarding.Views.Common;

public class DynamicOnboardingFeatureBase : UserControl
{
    /// <summary>
    /// While null, a binding to this property has no steps to show.
    /// </summary>
    public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register(
        nameof(Progress), typeof(ObservableCollection<StepWithTitle>), typeof(DynamicOnboardingFeatureBase), new PropertyMetadata(null));

    public static readonly DependencyProperty OnboardingContentProperty = DependencyProperty.Register(
        nameof(OnboardingContent), typeof(UIElement), typeof(DynamicOnboardingFeatureBase), new PropertyMetadata(null));

    public ObservableCollection<StepWithTitle> Progress
    {
        get => (ObservableCollection<StepWithTitle>)GetValue(ProgressProperty);
        set => SetValue(ProgressProperty, value);
    }

    public UIElement OnboardingContent
    {
        get => (UIElement)GetValue(OnboardingContentProperty);
        set => SetValue(OnboardingContentProperty, value);
    }

    /// <summary>
    /// Makes WPF look up its default style by this type. Derived controls inherit this setting, so
    /// they get the same style unless they override it.
    /// </summary>
    static DynamicOnboardingFeatureBase()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(DynamicOnboardingFeatureBase), new FrameworkPropertyMetadata(typeof(DynamicOnboardingFeatureBase)));
    }
}
