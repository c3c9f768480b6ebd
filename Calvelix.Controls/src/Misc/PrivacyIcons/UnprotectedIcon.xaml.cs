/*
 * Icon control adding one brush dependency property, BackgroundFill, that callers can set, bind or
 * style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.Misc.PrivacyIcons
{
    /// <summary>
    /// Interaction logic for UnprotectedIcon.xaml.
    /// </summary>
    public partial class UnprotectedIcon : UserControl
    {
        /// <summary>
        /// Every icon that leaves the property unset shares this one black brush, because a
        /// metadata default is created once per registration.
        /// </summary>
        public static readonly DependencyProperty BackgroundFillProperty =
        DependencyProperty.Register(
            nameof(BackgroundFill),
            typeof(SolidColorBrush),
            typeof(UnprotectedIcon),
            new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public UnprotectedIcon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF bindings bypass this wrapper, so keep it free of logic.
        /// </summary>
        public SolidColorBrush BackgroundFill
        {
            get => (SolidColorBrush)GetValue(BackgroundFillProperty);
            set => SetValue(BackgroundFillProperty, value);
        }
    }
}
