/*
 * Declares an icon control built from its XAML with three brush dependency properties: one for the
 * background and two check-icon brushes, so each can be colored on its own. None has a default, so
 * each reads null until set.
 */
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.DesignSystem.Icons.ProductStatesLargeIcons
{
    /// <summary>
    /// Interaction logic for SearchActiveIcon.xaml
    /// </summary>
    public partial class SearchActiveIcon : IconBase
    {
        /// <summary>
        /// Each Register call ties the name to this owner type, so these do not clash with the same
        /// names registered on other icon classes.
        /// </summary>
        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register("BackgroundBrush", typeof(SolidColorBrush), typeof(SearchActiveIcon));
        public static readonly DependencyProperty CheckIconBrushProperty = DependencyProperty.Register("CheckIconBrush", typeof(SolidColorBrush), typeof(SearchActiveIcon));
        public static readonly DependencyProperty CheckIconLineBrushProperty = DependencyProperty.Register("CheckIconLineBrush", typeof(SolidColorBrush), typeof(SearchActiveIcon));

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
            // WPF bypasses this setter when it sets the value from XAML or a binding.
            set { SetValue(CheckIconLineBrushProperty, value); }
        }
        public SearchActiveIcon()
        {
            InitializeComponent();
        }
    }
}
