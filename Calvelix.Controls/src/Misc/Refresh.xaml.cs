/*
 * Code-behind for a refresh control. It loads its XAML and adds one brush-valued BackgroundFill
 * dependency property, which is white unless set.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for Refresh.xaml
    /// </summary>
    public partial class Refresh
    {
        public Refresh()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The white default brush is created once in the static metadata and is shared by every
        /// Refresh instance that leaves BackgroundFill unset.
        /// </summary>
        public static readonly DependencyProperty BackgroundFillProperty = DependencyProperty.Register(nameof(BackgroundFill),
            typeof(SolidColorBrush), typeof(Refresh), new PropertyMetadata(new SolidColorBrush(Colors.White)));

        public SolidColorBrush BackgroundFill
        {
            get => (SolidColorBrush)GetValue(BackgroundFillProperty);
            set => SetValue(BackgroundFillProperty, value);
        }
    }
}
