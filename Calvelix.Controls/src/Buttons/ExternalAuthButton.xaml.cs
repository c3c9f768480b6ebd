/*
 * Defines a button type with one string dependency property, ButtonText, read and written through
 * its CLR wrapper.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Buttons
{
    /// <summary>
    /// Interaction logic for ExternalAuthButton.xaml
    /// </summary>
    public partial class ExternalAuthButton : Button
    {
        /// <summary>
        /// No metadata is passed, so ButtonText reads null until something sets it.
        /// </summary>
        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.Register(nameof(ButtonText), typeof(string), typeof(ExternalAuthButton));
        public ExternalAuthButton()
        {
            InitializeComponent();
        }
        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }
    }
}
