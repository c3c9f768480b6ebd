/*
 * Toast with caption texts for its two buttons, on top of GenericToastNotification, which links
 * the button clicks to its actions. Neither caption has a default, so each is null until set,
 * despite the non-nullable string type.
 */
using System.Windows;

namespace Calvelix.Controls.ToastNotifications
{
	public partial class DefaultToastNotification : GenericToastNotification
	{
		public static readonly DependencyProperty FirstButtonTextProperty =
			DependencyProperty.Register(nameof(FirstButtonText), typeof(string), typeof(DefaultToastNotification));

		public static readonly DependencyProperty SecondButtonTextProperty =
			DependencyProperty.Register(nameof(SecondButtonText), typeof(string), typeof(DefaultToastNotification));

		public DefaultToastNotification()
		{
			InitializeComponent();
		}

		public string FirstButtonText
		{
			get => (string)GetValue(FirstButtonTextProperty);
			set => SetValue(FirstButtonTextProperty, value);
		}

		public string SecondButtonText
		{
			get => (string)GetValue(SecondButtonTextProperty);
			set => SetValue(SecondButtonTextProperty, value);
		}
	}
}
