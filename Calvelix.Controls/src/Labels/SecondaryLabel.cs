/*
 * Lookless label whose template comes from a default style keyed to its type. The template binds
 * to Text and to IsInverted, which defaults to false.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Labels {
	public class SecondaryLabel : Control {
		public static readonly DependencyProperty
			TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(SecondaryLabel), new PropertyMetadata(null));

		public static readonly DependencyProperty
			IsInvertedProperty = DependencyProperty.Register(nameof(IsInverted), typeof(bool), typeof(SecondaryLabel), new PropertyMetadata(false));

		/// <summary>
		/// Makes WPF look up the default style keyed by SecondaryLabel instead of inheriting the
		/// base Control style.
		/// </summary>
		static SecondaryLabel() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SecondaryLabel), new FrameworkPropertyMetadata(typeof(SecondaryLabel)));
		}

		public string Text {
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public bool IsInverted {
			get => (bool)GetValue(IsInvertedProperty);
			set => SetValue(IsInvertedProperty, value);
		}
	}
}
