/*
 * Declares an icon control that builds its visuals from its XAML and exposes one brush as a
 * dependency property, so styles and bindings can recolor it.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.DesignSystem.Icons.ProductStatesLargeIcons
{
    /// <summary>
    /// Interaction logic for AlertActiveIcon.xaml
    /// </summary>
    public partial class AlertActiveIcon : IconBase
    {
        /// <summary>
        /// It is registered without metadata, so the default is null until a style, binding or
        /// setter supplies a brush.
        /// </summary>
        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register("BackgroundBrush", typeof(SolidColorBrush), typeof(AlertActiveIcon));

        public SolidColorBrush BackgroundBrush
        {
            get { return (SolidColorBrush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }
        public AlertActiveIcon()
        {
            InitializeComponent();
        }
    }
}
