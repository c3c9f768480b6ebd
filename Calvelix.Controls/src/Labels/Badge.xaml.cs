/*
 * Code-behind for a XAML-defined badge. It exposes a state and a size flag as dependency
 * properties so the markup can bind to them and restyle itself.
 */
using System.Windows.Controls;
using System.Windows;

namespace Calvelix.Controls.Labels {
	public partial class Badge : UserControl {
		public static readonly DependencyProperty StateProperty =
			DependencyProperty.Register(
				nameof(State),
				typeof(BadgeState),
				typeof(Badge));

		/// <summary>
		/// Registered without metadata, so it stays false unless set or bound.
		/// </summary>
		public static readonly DependencyProperty IsLargeProperty =
			DependencyProperty.Register(
				nameof(IsLarge),
				typeof(bool),
				typeof(Badge));

		public Badge() {
			InitializeComponent();
		}

		public BadgeState State {
			get => (BadgeState)GetValue(StateProperty);
			set => SetValue(StateProperty, value);
		}

		public bool IsLarge {
			get => (bool)GetValue(IsLargeProperty);
			set => SetValue(IsLargeProperty, value);
		}
	}
}
