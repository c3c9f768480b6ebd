/*
 * Declares an icon control built from its XAML, with one brush exposed as a dependency property so
 * styles and bindings can set its color.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.DesignSystem.Icons.ProductStatesLargeIcons
{
    /// <summary>
    /// Interaction logic for AlertIcon.xaml
    /// </summary>
    public partial class AlertIcon : IconBase
    {
        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register("BackgroundBrush", typeof(SolidColorBrush), typeof(AlertIcon));

        public SolidColorBrush BackgroundBrush
        {
            get { return (SolidColorBrush)GetValue(BackgroundBrushProperty); }
            // XAML and bindings write through SetValue directly, so code added to this setter
            // would not run for them.
            set { SetValue(BackgroundBrushProperty, value); }
        }
        public AlertIcon()
        {
            InitializeComponent();
        }
    }
}
