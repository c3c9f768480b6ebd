/*
 * Code-behind for a two-sided XAML grid. Callers supply a Control for each side and two appearance
 * flags, all as dependency properties that the markup binds to.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Layout {
	public partial class SplitLeftGradientGrid : UserControl {
		/// <summary>
		/// Typed as Control, so a plain Panel or TextBlock cannot be assigned; wrap such content in
		/// a ContentControl or UserControl first.
		/// </summary>
		public static readonly DependencyProperty LeftSideControlProperty = DependencyProperty.Register(
			nameof(LeftSideControl),
			typeof(Control),
			typeof(SplitLeftGradientGrid));

		public static readonly DependencyProperty RightSideControlProperty = DependencyProperty.Register(
			nameof(RightSideControl),
			typeof(Control),
			typeof(SplitLeftGradientGrid));

		/// <summary>
		/// Both flags are registered without metadata and start false.
		/// </summary>
		public static readonly DependencyProperty IsDarkModeProperty = DependencyProperty.Register(
			nameof(IsDarkMode),
			typeof(bool),
			typeof(SplitLeftGradientGrid));

		public static readonly DependencyProperty IsTransparentProperty = DependencyProperty.Register(
			nameof(IsTransparent),
			typeof(bool),
			typeof(SplitLeftGradientGrid));

		public SplitLeftGradientGrid() {
			InitializeComponent();
		}

		public Control LeftSideControl {
			get => (Control)GetValue(LeftSideControlProperty);
			set => SetValue(LeftSideControlProperty, value);
		}

		public Control RightSideControl {
			get => (Control)GetValue(RightSideControlProperty);
			set => SetValue(RightSideControlProperty, value);
		}

		public bool IsDarkMode {
			get => (bool)GetValue(IsDarkModeProperty);
			set => SetValue(IsDarkModeProperty, value);
		}

		public bool IsTransparent {
			get => (bool)GetValue(IsTransparentProperty);
			set => SetValue(IsTransparentProperty, value);
		}
	}
}
