/*
 * Declares an icon control built from its XAML with one brush dependency property. The property is
 * registered under this type, so it is separate from same-named properties on other icons.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.DesignSystem.Icons.ProductStatesLargeIcons
{
    /// <summary>
    /// Interaction logic for AntivirusActiveIcon.xaml
    /// </summary>
    public partial class AntivirusActiveIcon : IconBase
    {
        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register("BackgroundBrush", typeof(SolidColorBrush), typeof(AntivirusActiveIcon));
        public SolidColorBrush BackgroundBrush
        {
            get { return (SolidColorBrush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }

        /// <summary>
        /// Loads the element tree declared in the companion XAML.
        /// </summary>
        public AntivirusActiveIcon()
        {
            InitializeComponent();
        }
    }
}
