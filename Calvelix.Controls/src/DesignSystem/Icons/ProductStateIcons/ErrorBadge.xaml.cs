using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.ProductStateIcons
{
    /// <summary>
    /// Interaction logic for ErrorBadge.xaml
    /// </summary>
    public partial class ErrorBadge : UserControl
    {
        public ErrorBadge()
        {
            // The badge is drawn in XAML; without this call nothing appears.
            InitializeComponent();
        }
    }
}
