/*
 * Single-line text box variant with a watermark string, an error flag, an optional clear button
 * and a read-only flag telling whether the text is empty. Every text change recomputes that flag
 * through a private key, so only this class can write it while bindings and triggers can still
 * read it. Each instance builds its own command that empties the box and returns focus to it.
 * Nothing in this class reads the watermark, error or clear-button properties; they are only
 * stored for others to use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace Calvelix.Controls.Input.DefaultInputFields
{
    public class SmallInputField : TextBox
    {
        public static readonly DependencyProperty WatermarkTextProperty =
            DependencyProperty.Register(nameof(WatermarkText), typeof(string), typeof(SmallInputField),
                                        new PropertyMetadata(""));

        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.Register(nameof(HasError), typeof(bool), typeof(SmallInputField),
                                        new PropertyMetadata(false));

        public static readonly DependencyProperty WithClearButtonProperty =
            DependencyProperty.Register(nameof(WithClearButton), typeof(bool), typeof(SmallInputField),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Holding the key privately is what makes IsTextEmpty read-only to everyone outside this
        /// class.
        /// </summary>
        private static readonly DependencyPropertyKey _isTextEmptyPropertyKey;

        public static readonly DependencyProperty IsTextEmptyProperty;

        public SmallInputField()
        {
            // Focus is restored after clearing so the user can type again without clicking back
            // into the box.
            ClearButtonCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(() =>
                                                  {
                                                      Clear();
                                                      Focus();
                                                  });
            TextChanged += OnTextChanged;
        }

        static SmallInputField()
        {
            // Defaults to true to match the empty text a new box starts with, before any
            // TextChanged has fired.
            _isTextEmptyPropertyKey = DependencyProperty.RegisterReadOnly(nameof(IsTextEmpty), typeof(bool),
                                                                          typeof(SmallInputField),
                                                                          new PropertyMetadata(true));

            IsTextEmptyProperty = _isTextEmptyPropertyKey.DependencyProperty;
        }


        public string WatermarkText
        {
            get => (string)GetValue(WatermarkTextProperty);
            set => SetValue(WatermarkTextProperty, value);
        }

        public bool HasError
        {
            get => (bool)GetValue(HasErrorProperty);
            set => SetValue(HasErrorProperty, value);
        }

        public bool WithClearButton
        {
            get => (bool)GetValue(WithClearButtonProperty);
            set => SetValue(WithClearButtonProperty, value);
        }

        public bool IsTextEmpty => (bool)GetValue(IsTextEmptyProperty);

        public ICommand ClearButtonCommand { get; }

        /// <summary>
        /// Setting Text to null or empty both set the flag to true.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs args)
        {
            SetValue(_isTextEmptyPropertyKey, string.IsNullOrEmpty(Text));
        }
    }
}
