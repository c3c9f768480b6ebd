/*
 * Code-behind for a multi-hop location divider. It loads its XAML and adds one brush-valued
 * BackgroundFill dependency property with a fixed opaque default colour.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for MultiHopLocationDivider.xaml
    /// </summary>
    public partial class MultiHopLocationDivider
    {
        public MultiHopLocationDivider()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The name is a string literal and must stay equal to the BackgroundFill property name.
        /// The colour channels are set by name, so their order here does not matter, and A = 255
        /// makes the colour opaque.
        /// </summary>
        public static readonly DependencyProperty BackgroundFillProperty = DependencyProperty.Register("BackgroundFill",
            typeof(SolidColorBrush), typeof(MultiHopLocationDivider), 
            new PropertyMetadata(new SolidColorBrush(new Color {A = 255, B = 197, G = 194, R = 193})));
        public SolidColorBrush BackgroundFill
        {
            get => (SolidColorBrush)GetValue(BackgroundFillProperty);
            set => SetValue(BackgroundFillProperty, value);
        }
    }
}
