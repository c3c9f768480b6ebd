/*
 * Step indicator that derives its Steps list from TotalStepsProperty and CurrentStepProperty. Each
 * change to either property rebuilds the list, and only the step equal to CurrentStep is marked as
 * reached. For example, with TotalSteps 4 and CurrentStep 2, the list is steps 1 to 4 with only
 * step 2 reached. IsInverted is passed through for the markup.
 */
using System.Windows;
using Calvelix.Controls.DesignSystem.Bars.Models;
using Calvelix.Controls.Navigation;

namespace Calvelix.Controls.DesignSystem.Bars;

/// <summary>
/// Interaction logic for CarouselBar.xaml
/// </summary>
public partial class CarouselBar
{
    /// <summary>
    /// Until the step properties change, the bar shows one unreached step numbered 1.
    /// </summary>
    public static readonly DependencyProperty StepsProperty =
        DependencyProperty.Register(nameof(Steps), typeof(IEnumerable<Step>), typeof(CarouselBar),
                                    new PropertyMetadata(new[] { new Step(1, false) }));

    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.Register(nameof(IsInverted), typeof(bool), typeof(CarouselBar),
                                    new PropertyMetadata(false));

    public CarouselBar()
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

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        // Changes to any other property, including Steps itself, leave the list untouched, so
        // assigning Steps below does not recurse.
        if (e.Property != TotalStepsProperty && e.Property != CurrentStepProperty)
        {
            return;
        }

        // CurrentStep above TotalSteps can occur while both values are being updated; the Steps list
        // is rebuilt once the other value arrives.
        if (CurrentStep > TotalSteps)
        {
            return;
        }

        Steps = GetSteps();
    }

    private IEnumerable<Step> GetSteps()
    {
        // The count is fixed when this runs. The Select is lazy and reads CurrentStep each time
        // Steps is enumerated.
        return Enumerable.Range(1, TotalSteps).Select(step => new Step(step, step == CurrentStep));
    }
}
