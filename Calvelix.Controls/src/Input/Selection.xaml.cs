/*
 * A Button subclass that adds a left-side control slot, a selected flag and an optional copy
 * button, hidden by default. Clicking the copy button puts the text form of the button's Content
 * on the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using Clipboard = System.Windows.Clipboard;

namespace Calvelix.Controls.Input;

/// <summary>
/// Interaction logic for Selection.xaml
/// </summary>
public partial class Selection : Button
{
    public static readonly DependencyProperty LeftControlProperty =
        DependencyProperty.Register("LeftControl", typeof(Control), typeof(Selection));

    public static readonly DependencyProperty IsCopyButtonVisibleProperty =
        DependencyProperty.Register(nameof(IsCopyButtonVisible), typeof(bool), typeof(Selection),
            new PropertyMetadata(false));

    public static readonly DependencyProperty IsSelectedProperty =
        DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(Selection));

    public Control LeftControl
    {
        get => (Control)GetValue(LeftControlProperty);
        set => SetValue(LeftControlProperty, value);
    }

    public bool IsCopyButtonVisible
    {
        get => (bool)GetValue(IsCopyButtonVisibleProperty);
        set => SetValue(IsCopyButtonVisibleProperty, value);
    }

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public Selection()
    {
        InitializeComponent();
    }

    private void OnCopyButtonClick(object sender, RoutedEventArgs e)
    {
        // Copies Content's ToString result, which is the text itself for string content and the
        // type's string form for other objects.
        Clipboard.SetText(Content.ToString());
    }
}
