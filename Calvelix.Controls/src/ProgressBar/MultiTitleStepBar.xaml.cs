/*
 * Step bar whose steps carry titles plus reached, finished and enabled flags, taken as a list
 * through Steps, with an inverted flag; step counters come from SteppableControl.
 */
using System.Collections.Generic;
using System.Windows;
using Calvelix.Controls.Navigation;
using Calvelix.Controls.ProgressBar.Models;

namespace Calvelix.Controls.ProgressBar
{
	public partial class MultiTitleStepBar : SteppableControl
	{
		/// <summary>
		/// No default: Steps is null until set, and this class never builds it from the counters.
		/// </summary>
		public static readonly DependencyProperty StepsProperty = DependencyProperty
			.Register(nameof(Steps), typeof(IEnumerable<StepWithTitle>), typeof(MultiTitleStepBar));
		public static readonly DependencyProperty IsInvertedProperty = DependencyProperty
			.Register(nameof(IsInverted), typeof(bool), typeof(MultiTitleStepBar), new PropertyMetadata(false));

		public MultiTitleStepBar()
		{
			InitializeComponent();
		}

		public IEnumerable<StepWithTitle>? Steps
		{
			get => (IEnumerable<StepWithTitle>?)GetValue(StepsProperty);
			set => SetValue(StepsProperty, value);
		}

		public bool IsInverted
		{
			get => (bool)GetValue(IsInvertedProperty);
			set => SetValue(IsInvertedProperty, value);
		}
	}
}
