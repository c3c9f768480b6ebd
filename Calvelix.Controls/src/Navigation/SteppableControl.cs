using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Navigation
{
	/// <summary>
	/// Base for controls that show a position in a numbered sequence (step bars, onboarding tips,
	/// tile navigation). TotalSteps defaults to 1 and CurrentStep to 0; derived controls react to
	/// changes of either through OnPropertyChanged.
	/// </summary>
	public class SteppableControl : UserControl
	{
		public static readonly DependencyProperty TotalStepsProperty = DependencyProperty.Register(
			nameof(TotalSteps), typeof(int), typeof(SteppableControl), new PropertyMetadata(1));

		public static readonly DependencyProperty CurrentStepProperty = DependencyProperty.Register(
			nameof(CurrentStep), typeof(int), typeof(SteppableControl), new PropertyMetadata(0));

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
	}
}
