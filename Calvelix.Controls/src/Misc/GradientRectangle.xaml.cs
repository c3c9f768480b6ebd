/*
 * Code-behind for a gradient rectangle control. It loads its XAML and adds two Color dependency
 * properties, TopFill and BottomFill, that markup can bind to.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for GradientRectangle.xaml
    /// </summary>
    public partial class GradientRectangle
    {
        public GradientRectangle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The metadata has no default value, so TopFill reads as default(Color) until it is set.
        /// That colour has every channel, alpha included, at zero, so it is fully transparent.
        /// </summary>
        public static readonly DependencyProperty TopFillProperty = DependencyProperty.Register(nameof(TopFill),
            typeof(Color), typeof(GradientRectangle), new PropertyMetadata());

        public Color TopFill
        {
            get => (Color)GetValue(TopFillProperty);
            set => SetValue(TopFillProperty, value);
        }

        /// <summary>
        /// Like TopFill, BottomFill reads as transparent default(Color) until set. Set both
        /// properties or one end of the pair stays invisible.
        /// </summary>
        public static readonly DependencyProperty BottomFillProperty = DependencyProperty.Register(nameof(BottomFill),
            typeof(Color), typeof(GradientRectangle), new PropertyMetadata());

        public Color BottomFill
        {
            get => (Color)GetValue(BottomFillProperty);
            set => SetValue(BottomFillProperty, value);
        }
    }
}
