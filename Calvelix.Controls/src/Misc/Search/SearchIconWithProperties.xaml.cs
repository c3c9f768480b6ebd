/*
 * Search icon control exposing two independent Color dependency properties, UpperFill and
 * LowerFill, so each color can be set or bound on its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.Misc.Search
{
    /// <summary>
    /// Interaction logic for SearchIconWithProperties.xaml.
    /// </summary>
    public partial class SearchIconWithProperties : UserControl
    {
        /// <summary>
        /// The property is typed as Color rather than Brush, so values must be colors; passing a
        /// brush through SetValue throws.
        /// </summary>
        public static readonly DependencyProperty UpperFillProperty =
        DependencyProperty.Register(
            nameof(UpperFill),
            typeof(Color),
            typeof(SearchIconWithProperties),
            new PropertyMetadata(Colors.Black));

        /// <summary>
        /// It has the same black default as UpperFill, and changing one never affects the other.
        /// </summary>
        public static readonly DependencyProperty LowerFillProperty =
        DependencyProperty.Register(
            nameof(LowerFill),
            typeof(Color),
            typeof(SearchIconWithProperties),
            new PropertyMetadata(Colors.Black));

        public SearchIconWithProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter unboxes the stored Color, so the value is never null.
        /// </summary>
        public Color UpperFill
        {
            get => (Color)GetValue(UpperFillProperty);
            set => SetValue(UpperFillProperty, value);
        }

        public Color LowerFill
        {
            get => (Color)GetValue(LowerFillProperty);
            set => SetValue(LowerFillProperty, value);
        }
    }
}
