using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Calvelix.Controls.Behaviors;

/// <summary>
/// When true, left presses on the element are swallowed unless they land on a ButtonBase inside it.
/// </summary>
public class ButtonsClickOnlyBehavior
{
	public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
		"IsEnabled",
		typeof(bool),
		typeof(ButtonsClickOnlyBehavior),
		new UIPropertyMetadata(false, HandleIsEnabledChanged));

	public static bool GetIsEnabled(DependencyObject dependencyObject)
	{
		return (bool)dependencyObject.GetValue(IsEnabledProperty);
	}

	public static void SetIsEnabled(DependencyObject dependencyObject, bool value)
	{
		dependencyObject.SetValue(IsEnabledProperty, value);
	}

	private static void HandleIsEnabledChanged(DependencyObject childObject, DependencyPropertyChangedEventArgs eventArgs)
	{
		if (childObject is not UIElement uiElement)
			return;

		if (eventArgs.NewValue is not bool isEnabled)
			return;

		if (isEnabled)
			Subscribe(uiElement);
		else
			Unsubscribe(uiElement);
	}

	private static void Subscribe(UIElement element)
	{
		// The preview event runs before descendants see the press, so marking it handled stops
		// their click.
		element.PreviewMouseLeftButtonDown += HandleOnPreviewMouseLeftButtonDown;
	}

	private static void Unsubscribe(UIElement element)
	{
		element.PreviewMouseLeftButtonDown -= HandleOnPreviewMouseLeftButtonDown;
	}

	private static void HandleOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		if (sender is not UIElement element)
			return;
		var buttonClicked = false;
		// Hit tests at the press point and stops at the first visual that is a button or belongs
		// to a button's template.
		VisualTreeHelper.HitTest(
			element,
			null, result =>
			{
				buttonClicked = WasButtonClicked(sender, result.VisualHit);
				return buttonClicked ? HitTestResultBehavior.Stop : HitTestResultBehavior.Continue;
			},
			new PointHitTestParameters(e.GetPosition(element)));

		// 按鈕必須是被點擊的，按鈕行為才會成功
		e.Handled = !buttonClicked;
	}

	/// <summary>
	/// A template part counts when its templated parent is a button, except when that parent is the
	/// element carrying this behaviour.
	/// </summary>
	private static bool WasButtonClicked(object sender, DependencyObject visualHit)
	{
		if (!IsButton(visualHit))
			return visualHit is FrameworkElement { TemplatedParent: var templatedParent } && templatedParent != sender &&
			       IsButton(templatedParent);
		return true;
	}

	private static bool IsButton(DependencyObject obj)
	{
		return obj is ButtonBase;
	}
}
