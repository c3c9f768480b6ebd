/*
 * Base for toast notifications holding two optional buttons, the action each button runs, a
 * message text and a style that defaults to Regular. Click handlers are attached once, in the
 * Initialized event, to whichever buttons are set at that moment, and each handler looks up its
 * action only when clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.ToastNotifications
{
	public class GenericToastNotification : UserControl
	{
		public static readonly DependencyProperty FirstButtonProperty =
			DependencyProperty.Register(nameof(FirstButton), typeof(Button), typeof(GenericToastNotification));

		public static readonly DependencyProperty SecondButtonProperty =
			DependencyProperty.Register(nameof(SecondButton), typeof(Button), typeof(GenericToastNotification));

		public static readonly DependencyProperty FirstButtonActionProperty =
			DependencyProperty.Register(nameof(FirstButtonAction), typeof(Action), typeof(GenericToastNotification));

		public static readonly DependencyProperty SecondButtonActionProperty =
			DependencyProperty.Register(nameof(SecondButtonAction), typeof(Action), typeof(GenericToastNotification));

		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register(nameof(Text), typeof(string), typeof(GenericToastNotification));

		public static readonly DependencyProperty NotifictionStyleProperty =
			DependencyProperty.Register(
				nameof(NotifictionStyle),
				typeof(ToastNotifictionStyle),
				typeof(GenericToastNotification),
				new PropertyMetadata(ToastNotifictionStyle.Regular));

		/// <summary>
		/// Runs before a derived constructor's InitializeComponent, so the subscription is in place
		/// before the derived type's initialization completes.
		/// </summary>
		public GenericToastNotification()
		{
			Initialized += OnInitialized;
		}

		public Button? FirstButton
		{
			get => (Button?)GetValue(FirstButtonProperty);
			set => SetValue(FirstButtonProperty, value);
		}

		public Button? SecondButton
		{
			get => (Button?)GetValue(SecondButtonProperty);
			set => SetValue(SecondButtonProperty, value);
		}

		public Action? FirstButtonAction
		{
			get => (Action?)GetValue(FirstButtonActionProperty);
			set => SetValue(FirstButtonActionProperty, value);
		}

		public Action? SecondButtonAction
		{
			get => (Action?)GetValue(SecondButtonActionProperty);
			set => SetValue(SecondButtonActionProperty, value);
		}

		public string? Text
		{
			get => (string?)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public ToastNotifictionStyle NotifictionStyle
		{
			get => (ToastNotifictionStyle)GetValue(NotifictionStyleProperty);
			set => SetValue(NotifictionStyleProperty, value);
		}

		/// <summary>
		/// A button assigned or replaced after this runs gets no handler, and a replaced button
		/// keeps the one it has.
		/// </summary>
		private void OnInitialized(object? sender, EventArgs e)
		{
			if (FirstButton is not null) FirstButton.Click += OnFirstButtonClick;
			if (SecondButton is not null) SecondButton.Click += OnSecondButtonClick;
		}

		/// <summary>
		/// Actions can be set or swapped any time before a click; a null action makes the click do
		/// nothing.
		/// </summary>
		private void OnFirstButtonClick(object sender, RoutedEventArgs e) => FirstButtonAction?.Invoke();

		/// <summary>
		/// Same lookup as the first button, using SecondButtonAction.
		/// </summary>
		private void OnSecondButtonClick(object sender, RoutedEventArgs e) => SecondButtonAction?.Invoke();
	}
}
