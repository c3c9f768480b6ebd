/*
 * Code-behind for an expander control. It loads its XAML and adds one brush-valued BackgroundFill
 * dependency property, which is black unless set.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for Expander.xaml
    /// </summary>
    public partial class Expander
    {
        public Expander()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The black default brush is created once in the static metadata, so every Expander that
        /// leaves BackgroundFill unset shares that same brush object.
        /// </summary>
        public static readonly DependencyProperty BackgroundFillProperty = DependencyProperty.Register(nameof(BackgroundFill),
            typeof(SolidColorBrush), typeof(Expander), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public SolidColorBrush BackgroundFill
        {
            get => (SolidColorBrush)GetValue(BackgroundFillProperty);
            set => SetValue(BackgroundFillProperty, value);
        }
    }
}
