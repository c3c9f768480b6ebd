/*
 * Standard WPF ProgressBar extended with an IsInverted dependency property, default false, that
 * styles and bindings can read; value and range handling stay with the base control.
 */
using System.Windows;

namespace Calvelix.Controls.ProgressBar
{
	public partial class ProgressBar : System.Windows.Controls.ProgressBar
	{
		public static readonly DependencyProperty IsInvertedProperty = DependencyProperty.Register(
			nameof(IsInverted),
			typeof(bool),
			typeof(ProgressBar),
			new PropertyMetadata(false)
		);

		public ProgressBar()
		{
			InitializeComponent();
		}
		
		public bool IsInverted
		{
			get => (bool)GetValue(IsInvertedProperty);
			set => SetValue(IsInvertedProperty, value);
		}
	}
}
