/*
 * Lookless label control: its visuals come from a default style keyed to its own type. That
 * template reads the Text and Size dependency properties, and Size defaults to Regular.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Labels {
	public class PrimaryLabel : Control {
		public static readonly DependencyProperty
			TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(PrimaryLabel), new PropertyMetadata(null));

		public static readonly DependencyProperty
			SizeProperty = DependencyProperty.Register(nameof(Size), typeof(LabelSize), typeof(PrimaryLabel), new PropertyMetadata(LabelSize.Regular));

		/// <summary>
		/// Without this override the control inherits the base Control style key and never picks up
		/// the style defined for PrimaryLabel.
		/// </summary>
		static PrimaryLabel() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(PrimaryLabel), new FrameworkPropertyMetadata(typeof(PrimaryLabel)));
		}

		public string Text {
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public LabelSize Size {
			get => (LabelSize)GetValue(SizeProperty);
			set => SetValue(SizeProperty, value);
		}
	}
}
