/*
 * Sidebar icon control exposing a Fill brush dependency property, black unless set, so hosts can
 * bind or style its color.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.Misc.Sidebar
{
    /// <summary>
    /// Interaction logic for VpnSidebarIcon.xaml.
    /// </summary>
    public partial class VpnSidebarIcon : UserControl
    {
        /// <summary>
        /// One black brush is the default for every unset instance, since a metadata default is
        /// created once.
        /// </summary>
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register(
                nameof(Fill),
                typeof(SolidColorBrush),
                typeof(VpnSidebarIcon),
                new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public VpnSidebarIcon()
        {
            InitializeComponent();
        }

        public SolidColorBrush Fill
        {
            get => (SolidColorBrush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }
    }
}
