using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Calvelix.Controls.Behaviors;

public class DigitCharactersTextBoxBehavior : Behavior<TextBox>
{
	/// <summary>
	/// The default int.MinValue turns the length limit off, as does any value of zero or less.
	/// </summary>
	public static readonly DependencyProperty MaxLengthProperty =
		DependencyProperty.Register("MaxLength", typeof(int), typeof(DigitCharactersTextBoxBehavior),
			new FrameworkPropertyMetadata(int.MinValue));

	public int MaxLength
	{
		get => (int)GetValue(MaxLengthProperty);
		set => SetValue(MaxLengthProperty, value);
	}

	protected override void OnAttached()
	{
		base.OnAttached();
		AssociatedObject.PreviewTextInput += OnPreviewTextInput;
		DataObject.AddPastingHandler(AssociatedObject, OnPaste);
	}

	protected override void OnDetaching()
	{
		base.OnDetaching();
		AssociatedObject.PreviewTextInput -= OnPreviewTextInput;
		DataObject.RemovePastingHandler(AssociatedObject, OnPaste);
	}

	private void OnPaste(object sender, DataObjectPastingEventArgs e)
	{
		if (e.DataObject.GetDataPresent(DataFormats.Text) &&
		    IsValid((string)e.DataObject.GetData(DataFormats.Text), true))
			return;

		e.CancelCommand();
	}

	private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
	{
		// Do validation & prevent invalid input
		e.Handled = !IsValid(e.Text, false);
	}

	private bool IsValid(string newText, bool paste)
	{
		// Each typed or pasted piece is checked on its own with int.TryParse. A paste beyond the
		// int range is therefore refused even if MaxLength allows it.
		return !ExceedsMaxLength(newText, paste) && int.TryParse(newText, out _);
	}

	private bool ExceedsMaxLength(string newText, bool paste)
	{
		return MaxLength > 0 && LengthOfModifiedText(newText, paste) > MaxLength;
	}

	private int LengthOfModifiedText(string newText, bool paste)
	{
		var removeLength = AssociatedObject.SelectedText.Length;
		var caretIndex = AssociatedObject.CaretIndex;
		var text = AssociatedObject.Text;

		// The selection is replaced by the new text. Example: text "12345" with two characters
		// selected and "9" typed gives 5 - 2 + 1 = 4.
		if (removeLength > 0 | paste) return text.Remove(AssociatedObject.SelectionStart, removeLength).Length + newText.Length;
		// In overtype mode with the caret before the end, a character is replaced, so the length
		// stays the same.
		if (Keyboard.IsKeyToggled(Key.Insert) && caretIndex < text.Length) return text.Length;
		return text.Length + newText.Length;
	}
}
