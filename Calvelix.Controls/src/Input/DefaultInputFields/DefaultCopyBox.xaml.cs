/*
 * Copy field built on DefaultInputFieldBase that mirrors its inner TextBox into the base Text
 * value and puts that value on the clipboard when its button is clicked. A mouse-up anywhere on
 * the control moves focus into the inner box, as does loading when FocusOnLoad is set. A clipboard
 * failure is logged and swallowed, and CopyButtonClicked is raised afterwards whether or not the
 * copy worked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Calvelix.Controls.DesignSystem.InputFields;
using NLog;

namespace Calvelix.Controls.Input.DefaultInputFields
{
    public partial class DefaultCopyBox : DefaultInputFieldBase
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Font size and line height both default to 12.
        /// </summary>
        public static readonly DependencyProperty TextFieldFontSizeProperty = DependencyProperty.Register(
            "TextFieldFontSize", typeof(double), typeof(DefaultCopyBox), new PropertyMetadata(12.0));
        public static readonly DependencyProperty TextFieldLineHeightProperty = DependencyProperty.Register(
            "TextFieldLineHeight", typeof(double), typeof(DefaultCopyBox), new PropertyMetadata(12.0));
        public static readonly DependencyProperty VerticalTextAlignmentProperty = DependencyProperty.Register(
            "VerticalTextAlignment", typeof(VerticalAlignment), typeof(DefaultCopyBox), new PropertyMetadata(VerticalAlignment.Center));

        public event EventHandler? CopyButtonClicked;

        public DefaultCopyBox()
        {
            InitializeComponent();
            TextBox.TextChanged += OnTextChanged;
            Loaded += OnLoaded;
            MouseUp += OnMouseUp;
        }

        public double TextFieldFontSize
        {
            get => (double)GetValue(TextFieldFontSizeProperty);
            set => SetValue(TextFieldFontSizeProperty, value);
        }

        public double TextFieldLineHeight
        {
            get => (double)GetValue(TextFieldLineHeightProperty);
            set => SetValue(TextFieldLineHeightProperty, value);
        }

        public VerticalAlignment VerticalTextAlignment
        {
            get => (VerticalAlignment)GetValue(VerticalTextAlignmentProperty);
            set => SetValue(VerticalTextAlignmentProperty, value);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Each edit in the inner box is copied into Text, and that is the value the copy
            // button reads.
            Text = TextBox.Text;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (FocusOnLoad)
            {
                TextBox.Focus();
            }
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            TextBox.Focus();
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clipboard access can throw when another process holds the clipboard open, so the
                // failure is only logged.
                Clipboard.SetText(Text);
            }
            catch (Exception exception)
            {
                _logger.Error(exception);
            }

            // Forwards the button's own sender and args, so handlers see the clicked button as the
            // sender rather than this control.
            CopyButtonClicked?.Invoke(sender, e);
        }
    }
}
