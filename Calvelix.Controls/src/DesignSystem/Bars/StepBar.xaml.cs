using System.Windows;
using Calvelix.Controls.DesignSystem.Bars.Models;
using Calvelix.Controls.Navigation;

namespace Calvelix.Controls.DesignSystem.Bars;

public partial class StepBar
{
    public static readonly DependencyProperty StepsProperty =
        DependencyProperty.Register(nameof(Steps), typeof(IEnumerable<Step>), typeof(StepBar),
                                    new PropertyMetadata(new[] { new Step(1, false) }));

    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.Register(nameof(IsInverted), typeof(bool), typeof(StepBar),
                                    new PropertyMetadata(false));

    public StepBar()
    {
        InitializeComponent();
    }

    public IEnumerable<Step> Steps
    {
        get => (IEnumerable<Step>)GetValue(StepsProperty);
        set => SetValue(StepsProperty, value);
    }

    public bool IsInverted
    {
        get => (bool)GetValue(IsInvertedProperty);
        set => SetValue(IsInvertedProperty, value);
    }

    /// <summary>
    /// Overriden to be able to do something when value changed of any of the dependency property
    /// that is implemented in the controller.
    /// </summary>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        if (e.Property != TotalStepsProperty && e.Property != CurrentStepProperty)
        {
            return;
        }

        // As in CarouselBar, an out-of-range CurrentStep is ignored quietly and the previous
        // Steps list stays in place.
        if (CurrentStep > TotalSteps)
        {
            return;
        }

        Steps = GetSteps();
    }

    /// <summary>
    /// Every step up to and including the current one is marked reached. For example, TotalSteps 4
    /// and CurrentStep 2 give true, true, false, false.
    /// </summary>
    private IEnumerable<Step> GetSteps()
    {
        return Enumerable.Range(1, TotalSteps).Select(step => new Step(step, step <= CurrentStep));
    }
}
