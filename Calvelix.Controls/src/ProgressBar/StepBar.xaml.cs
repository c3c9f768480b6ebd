/*
 * Step bar that rebuilds its Steps list from the TotalSteps and CurrentStep counters inherited
 * from SteppableControl whenever either changes, marking every step numbered up to CurrentStep as
 * reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Calvelix.Controls.Navigation;
using Calvelix.Controls.ProgressBar.Models;

namespace Calvelix.Controls.ProgressBar
{
	public partial class StepBar : SteppableControl
	{
		/// <summary>
		/// Default is a single unreached step numbered 1.
		/// </summary>
		public static readonly DependencyProperty StepsProperty = DependencyProperty.Register(
			nameof(Steps),
			typeof(IEnumerable<Step>),
			typeof(StepBar),
			new PropertyMetadata
			(
				new Step[]
				{
					new(1, false),
				}
			)
		);

		public static readonly DependencyProperty IsInvertedProperty = DependencyProperty.Register(
			nameof(IsInverted),
			typeof(bool),
			typeof(StepBar),
			new PropertyMetadata(false)
		);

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

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			// Filtering out Steps keeps the assignment below from re-entering this method.
			if (e.Property != TotalStepsProperty && e.Property != CurrentStepProperty) return;

			// CurrentStep above TotalSteps can occur while both values are being updated; the Steps
			// list is rebuilt once the other value arrives.
			if (CurrentStep > TotalSteps)
			{
				return;
			}

			Steps = GetSteps();
		}

		/// <summary>
		/// Lazy query: TotalSteps is read now, but reached flags use CurrentStep at each
		/// enumeration. TotalSteps 4 with CurrentStep 2 gives steps 1 to 4, with 1 and 2 reached.
		/// </summary>
		private IEnumerable<Step> GetSteps() => Enumerable.Range(1, TotalSteps).Select(step => new Step(step, step <= CurrentStep));
	}
}
