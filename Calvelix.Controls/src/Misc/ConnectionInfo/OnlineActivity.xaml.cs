/*
 * Code-behind for a WPF user control that exposes a brush and two colors as dependency properties
 * so its XAML and callers can style it. The three values are stored independently, with no change
 * callbacks, so setting MainColor does not update MainBrush or the other way round.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.Misc.ConnectionInfo
{
    /// <summary>
    /// Interaction logic for OnlineActivity.xaml
    /// </summary>
    public partial class OnlineActivity : UserControl
    {
        /// <summary>
        /// A single brush created at registration is the default for every instance that leaves
        /// MainBrush unset, so all such controls share that one object.
        /// </summary>
        public static readonly DependencyProperty MainBrushProperty = DependencyProperty.Register("MainBrush", typeof(SolidColorBrush), typeof(OnlineActivity), new PropertyMetadata(
            new SolidColorBrush()));
        /// <summary>
        /// Registered without metadata, so an unset MainColor reads back as the default Color
        /// value.
        /// </summary>
        public static readonly DependencyProperty MainColorProperty = DependencyProperty.Register("MainColor", typeof(Color), typeof(OnlineActivity));
        /// <summary>
        /// Also registered without metadata; the same default rule applies as for MainColor.
        /// </summary>
        public static readonly DependencyProperty TransparentColorProperty = DependencyProperty.Register("TransparentColor", typeof(Color), typeof(OnlineActivity));

        public OnlineActivity()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Wrappers only forward to GetValue and SetValue; bindings set the registered properties
        /// directly.
        /// </summary>
        public SolidColorBrush MainBrush
        {
            get
            {
                return (SolidColorBrush)GetValue(MainBrushProperty);
            }
            set
            {
                SetValue(MainBrushProperty, value);
            }
        }
        public Color MainColor
        {
            get
            {
                return (Color)GetValue(MainColorProperty);
            }
            set
            {
                SetValue(MainColorProperty, value);
            }
        }
        public Color TransparentColor
        {
            get
            {
                return (Color)GetValue(TransparentColorProperty);
            }
            set
            {
                SetValue(TransparentColorProperty, value);
            }
        }
    }
}
