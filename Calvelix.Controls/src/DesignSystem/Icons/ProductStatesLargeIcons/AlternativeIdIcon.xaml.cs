/*
 * Declares an icon control built from its XAML whose one brush is registered without metadata. It
 * is therefore null by default and can be set by a style, a binding or code.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.DesignSystem.Icons.ProductStatesLargeIcons
{
    /// <summary>
    /// Interaction logic for AlternativeIdIcon.xaml
    /// </summary>
    public partial class AlternativeIdIcon : IconBase
    {
        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register("BackgroundBrush", typeof(SolidColorBrush), typeof(AlternativeIdIcon));

        public SolidColorBrush BackgroundBrush
        {
            // The cast returns null while no brush has been set.
            get { return (SolidColorBrush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }
        public AlternativeIdIcon()
        {
            InitializeComponent();
        }
    }
}
