/*
 * Code-behind for an info control. It loads its XAML and adds one brush-valued BackgroundFill
 * dependency property, which is white unless set.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for Info.xaml
    /// </summary>
    public partial class Info
    {
        public Info()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The white default brush is created once in the static metadata and is shared by every
        /// Info instance that leaves BackgroundFill unset.
        /// </summary>
        public static readonly DependencyProperty BackgroundFillProperty = DependencyProperty.Register(nameof(BackgroundFill),
            typeof(SolidColorBrush), typeof(Info), new PropertyMetadata(new SolidColorBrush(Colors.White)));

        public SolidColorBrush BackgroundFill
        {
            get => (SolidColorBrush)GetValue(BackgroundFillProperty);
            set => SetValue(BackgroundFillProperty, value);
        }
    }
}
