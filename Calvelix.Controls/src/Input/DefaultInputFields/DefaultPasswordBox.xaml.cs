/*
 * Password input with a show/hide toggle, built from two inner elements: a masked PasswordBox and
 * a plain PasswordView text box. Edits in either element are copied into the shared Text value.
 * When the toggle flips, Text is written into whichever element is now in use, so both show the
 * same password. Clicks and focus are forwarded to the PasswordBox, and copying from it is
 * blocked. IsPasswordVisible is a plain field, so it raises PropertyChanged for bindings rather
 * than using a dependency property.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Calvelix.Controls.Input.DefaultInputFields;

public partial class DefaultPasswordBox : INotifyPropertyChanged
{
    private bool _isPasswordVisible;

    public DefaultPasswordBox()
    {
        InitializeComponent();

        PasswordBox.PasswordChanged += OnPasswordChanged;
        PasswordView.TextChanged += PasswordViewOnTextChanged;
        Loaded += OnLoaded;
        MouseUp += OnMouseUp;
        GotFocus += OnFocus;
        PasswordBox.CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, OnCopy));
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public bool IsPasswordVisible
    {
        get => _isPasswordVisible;
        set
        {
            // Returning early when the value is unchanged means PropertyChanged is raised only on
            // a real change.
            if (_isPasswordVisible == value)
            {
                return;
            }

            _isPasswordVisible = value;
            // CallerMemberName fills in "IsPasswordVisible" as the property name.
            OnPropertyChanged();
        }
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        Text = PasswordBox.Password;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (FocusOnLoad)
        {
            PasswordBox.Focus();
        }
    }

    private void OnMouseUp(object sender, MouseButtonEventArgs e)
    {
        PasswordBox.Focus();
    }

    private void OnFocus(object sender, RoutedEventArgs e)
    {
        PasswordBox.Focus();
    }

    /// <summary>
    ///     Prevents copying to the clipboard.
    /// </summary>
    private void OnCopy(object sender, ExecutedRoutedEventArgs e)
    {
        // Marking the Copy command handled means the PasswordBox's own copy handling never runs.
        e.Handled = true;
    }

    private void TogglePasswordVisibility(object sender, RoutedEventArgs e)
    {
        // The flag is flipped first, so the branch below fills the element that has just become
        // the active one.
        IsPasswordVisible = !IsPasswordVisible;

        if (IsPasswordVisible)
        {
            // Setting PasswordView.Text raises TextChanged, which writes the same value back into
            // Text.
            PasswordView.Text = Text;
        }
        else
        {
            PasswordBox.Password = Text;
        }
    }

    private void PasswordViewOnTextChanged(object sender, TextChangedEventArgs e)
    {
        Text = PasswordView.Text;
    }
}
