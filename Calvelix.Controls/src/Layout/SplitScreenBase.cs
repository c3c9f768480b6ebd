/*
 * Lookless base for split-screen views. Its static constructor points default style lookup at a
 * style keyed to SplitScreenBase, and that template lays out an icon, title, heading and content
 * from the dependency properties declared here. Because the key is overridden only for this type,
 * a subclass that does not override DefaultStyleKey itself inherits this key and resolves to the
 * same SplitScreenBase style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.Layout {
	public class SplitScreenBase : UserControl {
		/// <summary>
		/// Accepts any UIElement, unlike the sides of SplitLeftGradientGrid, which must be
		/// Controls.
		/// </summary>
		public static readonly DependencyProperty SplitScreenContentProperty =
			DependencyProperty.Register(
				nameof(SplitScreenContent),
				typeof(UIElement),
				typeof(SplitScreenBase),
				new PropertyMetadata(null));
		
		public static readonly DependencyProperty IconProperty =
			DependencyProperty.Register(
				nameof(Icon),
				typeof(UIElement),
				typeof(SplitScreenBase),
				new PropertyMetadata(null));

		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register(
				nameof(Title),
				typeof(string),
				typeof(SplitScreenBase));

		public static readonly DependencyProperty HeadingProperty =
			DependencyProperty.Register(
				nameof(Heading),
				typeof(string),
				typeof(SplitScreenBase));

		/// <summary>
		/// Defaults to a uniform 8 on every side. Thickness is a struct, so instances do not share
		/// a mutable default.
		/// </summary>
		public static readonly DependencyProperty LeftContentMarginProperty =
			DependencyProperty.Register(
				nameof(LeftContentMargin),
				typeof(Thickness),
				typeof(SplitScreenBase),
				new PropertyMetadata(new Thickness(8)));

		/// <summary>
		/// Registered without a default, so it is null until set. Because it is typed as
		/// SolidColorBrush, gradient or image brushes are rejected.
		/// </summary>
		public static readonly DependencyProperty BorderBackgroundProperty =
			DependencyProperty.Register(
				nameof(BorderBackground),
				typeof(SolidColorBrush),
				typeof(SplitScreenBase));

		/// <summary>
		/// Width and height both default to 144.0. The literal must be a double, because an int
		/// default would fail registration with a type mismatch.
		/// </summary>
		public static readonly DependencyProperty IconWidthProperty =
			DependencyProperty.Register(
				nameof(IconWidth),
				typeof(double),
				typeof(SplitScreenBase),
				new PropertyMetadata(144.0));

		public static readonly DependencyProperty IconHeightProperty =
			DependencyProperty.Register(
				nameof(IconHeight),
				typeof(double),
				typeof(SplitScreenBase),
				new PropertyMetadata(144.0));

		/// <summary>
		/// Defaults to false until a consumer sets or binds it.
		/// </summary>
		public static readonly DependencyProperty UsabilityFixedProperty =
			DependencyProperty.Register(
				nameof(UsabilityFixed),
				typeof(bool),
				typeof(SplitScreenBase),
				new PropertyMetadata(false));

		static SplitScreenBase() {
			DefaultStyleKeyProperty.OverrideMetadata(
				typeof(SplitScreenBase),
				new FrameworkPropertyMetadata(typeof(SplitScreenBase)));
		}

		public string Title {
			get => (string)GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
		}

		public Thickness LeftContentMargin {
			get => (Thickness)GetValue(LeftContentMarginProperty);
			set => SetValue(LeftContentMarginProperty, value);
		}

		public SolidColorBrush BorderBackground {
			get => (SolidColorBrush)GetValue(BorderBackgroundProperty);
			set => SetValue(BorderBackgroundProperty, value);
		}
		
		public string Heading
		{
			get => (string)GetValue(HeadingProperty);
			set => SetValue(HeadingProperty, value);
		}
		
		public double IconWidth
		{
			get => (double)GetValue(IconWidthProperty);
			set => SetValue(IconWidthProperty, value);
		}
		
		public double IconHeight
		{
			get => (double)GetValue(IconHeightProperty);
			set => SetValue(IconHeightProperty, value);
		}

		public UIElement SplitScreenContent
		{
			get => (UIElement)GetValue(SplitScreenContentProperty);
			set => SetValue(SplitScreenContentProperty, value);
		}
		
		public UIElement Icon
		{
			get => (UIElement)GetValue(IconProperty);
			set => SetValue(IconProperty, value);
		}
		
		public bool UsabilityFixed
		{
			get => (bool)GetValue(UsabilityFixedProperty);
			set => SetValue(UsabilityFixedProperty, value);
		}
	}
}
