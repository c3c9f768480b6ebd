/*
 * Dependency properties shared by top navigation bars: a title text, an optional left control with
 * a separate visibility flag, an inverted flag, a flag to hide the bar, and an exit callback. All
 * are registered on this base type, so derived bars such as TopNavigation inherit them, and each
 * CLR wrapper only reads or writes the property store without validation.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Navigation
{
	public class TopNavigationBase : UserControl
	{
		/// <summary>
		/// Kept separate from LeftControl and defaults to false; setting LeftControl does not
		/// change it.
		/// </summary>
		public static readonly DependencyProperty IsLeftControlVisibleProperty = DependencyProperty
			.Register(nameof(IsLeftControlVisible), typeof(bool), typeof(TopNavigationBase), new PropertyMetadata(false));

		public static readonly DependencyProperty LeftControlProperty = DependencyProperty
			.Register(nameof(LeftControl), typeof(Control), typeof(TopNavigationBase));

		public static readonly DependencyProperty IsInvertedProperty = DependencyProperty
			.Register(nameof(IsInverted), typeof(bool), typeof(TopNavigationBase), new PropertyMetadata(false));

		public static readonly DependencyProperty TextProperty = DependencyProperty
			.Register(nameof(Text), typeof(string), typeof(TopNavigationBase));

		/// <summary>
		/// A delegate held as a dependency property so it can be bound; null means no exit handler.
		/// </summary>
		public static readonly DependencyProperty ExitActionProperty = DependencyProperty
			.Register(nameof(ExitAction), typeof(Action), typeof(TopNavigationBase));

		public static readonly DependencyProperty IsBarHiddenProperty = DependencyProperty
			.Register(nameof(IsBarHidden), typeof(bool), typeof(TopNavigationBase), new PropertyMetadata(false));

		public bool IsLeftControlVisible
		{
			get => (bool)GetValue(IsLeftControlVisibleProperty);
			set => SetValue(IsLeftControlVisibleProperty, value);
		}

		public Control? LeftControl
		{
			get => (Control?)GetValue(LeftControlProperty);
			set => SetValue(LeftControlProperty, value);
		}

		public bool IsInverted
		{
			get => (bool)GetValue(IsInvertedProperty);
			set => SetValue(IsInvertedProperty, value);
		}

		public string? Text
		{
			get => (string?)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public Action? ExitAction
		{
			get => (Action?)GetValue(ExitActionProperty);
			set => SetValue(ExitActionProperty, value);
		}

		public bool IsBarHidden
		{
			get => (bool)GetValue(IsBarHiddenProperty);
			set => SetValue(IsBarHiddenProperty, value);
		}
	}
}
