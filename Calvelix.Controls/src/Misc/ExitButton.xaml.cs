/*
 * Code-behind for an exit button control. It loads its XAML and adds one brush-valued
 * BackgroundFill dependency property.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for ExitButton.xaml
    /// </summary>
    public partial class ExitButton
    {
        public ExitButton()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The default brush is created without a colour, so its Color is default(Color) with alpha
        /// zero and paints transparent. This one brush object is the default shared by every
        /// ExitButton.
        /// </summary>
        public static readonly DependencyProperty BackgroundFillProperty = DependencyProperty.Register(nameof(BackgroundFill),
            typeof(SolidColorBrush), typeof(ExitButton), new PropertyMetadata(new SolidColorBrush()));
        public SolidColorBrush BackgroundFill
        {
            get => (SolidColorBrush)GetValue(BackgroundFillProperty);
            set => SetValue(BackgroundFillProperty, value);
        }
    }
}
