/*
 * Navigation bar that adds a step count and a current step to the bar properties inherited from
 * TopNavigationBase, and hands exit clicks to the inherited ExitAction.
 */
using System.Windows;

namespace Calvelix.Controls.Navigation
{
	public partial class TopNavigation : TopNavigationBase
	{
		/// <summary>
		/// Default for TotalSteps, so a bar that never sets it reports one step.
		/// </summary>
		internal const int MinNumberOfSteps = 1;
		public static readonly DependencyProperty TotalStepsProperty = DependencyProperty.Register("TotalSteps",
			typeof(int), typeof(TopNavigation), new PropertyMetadata(MinNumberOfSteps));

		public static readonly DependencyProperty CurrentStepProperty = DependencyProperty.Register("CurrentStep",
			typeof(int), typeof(TopNavigation), new PropertyMetadata(0));

		public TopNavigation()
		{
			InitializeComponent();
		}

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

		/// <summary>
		/// Does nothing when no ExitAction is set.
		/// </summary>
		private void OnExitButtonClick(object sender, RoutedEventArgs e) => ExitAction?.Invoke();
	}
}
