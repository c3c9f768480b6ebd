/*
 * Declares an icon control built from its XAML that exposes three separate brushes as dependency
 * properties. A style or binding can set the background and the two check-icon brushes
 * independently. Each property stays null until something sets it.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.DesignSystem.Icons.ProductStatesLargeIcons
{
    /// <summary>
    /// Interaction logic for AlternativeIdActiveIcon.xaml
    /// </summary>
    public partial class AlternativeIdActiveIcon : IconBase
    {
        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register("BackgroundBrush", typeof(SolidColorBrush), typeof(AlternativeIdActiveIcon));
        /// <summary>
        /// Each name is registered once for this owner type, and registering the same name again
        /// for the same type throws.
        /// </summary>
        public static readonly DependencyProperty CheckIconBrushProperty = DependencyProperty.Register("CheckIconBrush", typeof(SolidColorBrush), typeof(AlternativeIdActiveIcon));
        public static readonly DependencyProperty CheckIconLineBrushProperty = DependencyProperty.Register("CheckIconLineBrush", typeof(SolidColorBrush), typeof(AlternativeIdActiveIcon));

        public SolidColorBrush BackgroundBrush
        {
            get { return (SolidColorBrush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }
        public SolidColorBrush CheckIconBrush
        {
            get { return (SolidColorBrush)GetValue(CheckIconBrushProperty); }
            set { SetValue(CheckIconBrushProperty, value); }
        }
        public SolidColorBrush CheckIconLineBrush
        {
            get { return (SolidColorBrush)GetValue(CheckIconLineBrushProperty); }
            // These wrappers only forward to GetValue and SetValue. WPF reads and writes through
            // those calls directly, so any extra logic placed here is skipped for values set in
            // XAML or by bindings.
            set { SetValue(CheckIconLineBrushProperty, value); }
        }
        public AlternativeIdActiveIcon()
        {
            InitializeComponent();
        }
    }
}
