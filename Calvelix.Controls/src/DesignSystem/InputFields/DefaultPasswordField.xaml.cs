/*
 * Password input that mirrors a hidden PasswordBox and a plain-text PasswordView into the shared
 * Text property, letting the user toggle between them. IsPasswordVisible is a plain CLR property
 * announced through INotifyPropertyChanged rather than a dependency property. Focus from loading,
 * from a mouse release or from the control receiving focus is sent to PasswordBox.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Calvelix.Controls.DesignSystem.InputFields
{
    /// <summary>
    /// DefaultPasswordField.xaml etkileşim mantığı
    /// </summary>
    public partial class DefaultPasswordField : System.ComponentModel.INotifyPropertyChanged
    {
        public DefaultPasswordField()
        {
            InitializeComponent();

            PasswordBox.PasswordChanged += OnPasswordChanged;
            PasswordView.TextChanged += PasswordViewOnTextChanged;
            Loaded += OnLoaded;
            MouseUp += OnMouseUp;
            GotFocus += OnFocus;

            // OnCopy marks Copy as handled and does nothing else, so invoking copy on the
            // PasswordBox leaves the clipboard untouched.
            PasswordBox.CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, OnCopy));
        }

        #region INotifyPropertyChanged
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private bool _isPasswordVisible;

        public bool IsPasswordVisible
        {
            get => _isPasswordVisible;
            set
            {
                // Skips the event when the value is unchanged, so listeners only hear real flips.
                if (_isPasswordVisible == value) return;
                _isPasswordVisible = value;
                OnPropertyChanged();
            }
        }

        // ✅ Boş bırakınca otomatik propertyName set eder: "IsPasswordVisible"
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
            => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

        #endregion

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            Text = PasswordBox.Password;
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            if (FocusOnLoad) {
                PasswordBox.Focus();
            }
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e) {
            PasswordBox.Focus();
        }

        private void OnFocus(object sender, RoutedEventArgs e) {
            PasswordBox.Focus();
        }

        private void OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Flips visibility first, then pushes Text into whichever editor is now showing, because
        /// only the editor in use kept Text current. That assignment raises the editor's change
        /// event, which writes the same value back to Text.
        /// </summary>
        private void TogglePasswordVisibility(object sender, RoutedEventArgs e)
        {
            IsPasswordVisible = !IsPasswordVisible;

            if (IsPasswordVisible)
            {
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
}
