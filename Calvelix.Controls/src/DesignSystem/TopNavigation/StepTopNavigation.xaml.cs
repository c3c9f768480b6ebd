/*
 * Top navigation bar that adds a step count and a current step index to the shared base
 * properties. Both are plain integer dependency properties that accept any value set on them. The
 * total defaults to one and the current step to zero.
 */
using System.Windows;

namespace Calvelix.Controls.DesignSystem.TopNavigation
{
    public partial class StepTopNavigation : TopNavigationBase
    {
        /// <summary>
        /// The default for TotalSteps; it is internal so code elsewhere in the assembly can use the
        /// same minimum.
        /// </summary>
        internal const  int                 MinNumberOfSteps = 1;

        public static readonly DependencyProperty TotalStepsProperty = DependencyProperty.Register(
            nameof(TotalSteps), typeof(int), typeof(StepTopNavigation), new PropertyMetadata(MinNumberOfSteps));

        /// <summary>
        /// Defaults to 0, and nothing here checks it against TotalSteps, so a value above the total
        /// is stored as given.
        /// </summary>
        public static readonly DependencyProperty CurrentStepProperty = DependencyProperty.Register(
            nameof(CurrentStep), typeof(int), typeof(StepTopNavigation), new PropertyMetadata(0));

        public int TotalSteps
        {
            get => (int)GetValue(TotalStepsProperty);
            set => SetValue(TotalStepsProperty, value);
        }

        public int CurrentStep
        {
            get => (int)GetValue(CurrentStepProperty);
            set => SetValue(CurrentStepProperty, value);
        }

        public StepTopNavigation()
        {
            InitializeComponent();
        }
    }
}
