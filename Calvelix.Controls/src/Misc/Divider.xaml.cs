/*
 * Code-behind for a divider control. It loads its XAML and adds two boolean dependency properties,
 * IsColorInverted and IsThick, which are false until set and which styles or bindings on the
 * control can read.
 */
using System.Windows;

namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for Divider.xaml
    /// </summary>
    public partial class Divider
    {
        public Divider()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The name is given as a string literal, so it has to stay equal to the IsColorInverted
        /// property name or XAML will not find the property by name. The null argument means no
        /// change callback is attached.
        /// </summary>
        public static readonly DependencyProperty IsColorInvertedProperty = DependencyProperty.Register("IsColorInverted",
            typeof(bool), typeof(Divider), new PropertyMetadata(false, null));
        public bool IsColorInverted
        {
            get => (bool)GetValue(IsColorInvertedProperty);
            set => SetValue(IsColorInvertedProperty, value);
        }

        public static readonly DependencyProperty IsThickProperty = DependencyProperty.Register(nameof(IsThick), typeof(bool),
            typeof(Divider), new PropertyMetadata(false));

        public bool IsThick
        {
            get => (bool)GetValue(IsThickProperty);
            set => SetValue(IsThickProperty, value);
        }
    }
}
